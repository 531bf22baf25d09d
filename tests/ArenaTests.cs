using UnityEngine;
using Xunit;

public class ArenaTests : SceneTest
{
    [Fact]
    public void PlatformOnlyObjectsLeaveOnlyTheStandaloneOneActive()
    {
        GameObject console = new GameObject("console"), ps4 = new GameObject("ps4"), xbox = new GameObject("xbox");
        console.AddComponent<ConsoleOnly>();
        ps4.AddComponent<PS4Only>();
        xbox.AddComponent<XboxOnly>();
        GameObject standalone = Asleep("standalone");
        Add<StandaloneOnly>(standalone);
        Wake(Add<ConsoleTransform>(standalone, "m_position", new Vector3(1f, 2f, 3f)));
        Play(0.1f);

        // After 0.1 s the console, PS4 and Xbox holders must all have switched themselves off,
        // while the StandaloneOnly holder stays on.
        Assert.False(console.activeSelf || ps4.activeSelf || xbox.activeSelf);
        Assert.True(standalone.activeSelf);
        // ConsoleTransform was given m_position (1, 2, 3), yet the standalone object must still
        // sit at the origin, so that position is not expected to apply outside consoles.
        Assert.Equal(Vector3.zero, standalone.transform.localPosition);
    }

    [Fact]
    public void UiHoldersAttachAndHoldTheirFields()
    {
        GameObject ui = new GameObject("ui");
        ui.AddComponent<ApplyProfilePicture>();
        TextAsset manifest = new TextAsset();

        // Only ApplyProfilePicture is added, so UITexture has to arrive along with it.
        Assert.NotNull(ui.GetComponent<UITexture>());
        Assert.NotNull(ui.AddComponent<ApplyUsername>());
        Assert.Same(manifest, Add<ConsoleServices>(ui, "m_eventManifest", manifest).m_eventManifest);
    }

    /// <summary>
    /// The Animator is added before the Spectator is woken, so m_animator already refers to it. The
    /// Animator is returned so that tests can count its Taunt triggers.
    /// </summary>
    private static Animator Spectator()
    {
        GameObject spectator = Asleep("spectator");
        Animator animator = Add<Animator>(spectator);
        Wake(Add<Spectator>(spectator, "m_animator", animator));
        return animator;
    }

    private static int Taunts(Animator animator)
    {
        return animator.TriggerCount(Animator.StringToHash("Taunt"));
    }

    [Fact]
    public void SpectatorTauntsEverySixToTenSecondsOnceThePlayerExists()
    {
        Animator animator = Spectator();
        Play(1f);
        Fighter<PlayerController>("player", TeamType.Player, Vector3.zero);
        // No player exists for the first second. After 6 s with the player there is still no
        // taunt, and at 10.2 s there is exactly one, which fits a first taunt between 6 and 10 s.
        Play(6f);
        Assert.Equal(0, Taunts(animator));
        Play(4.2f);
        Assert.Equal(1, Taunts(animator));
    }

    [Fact]
    public void SpectatorReactsQuicklyToAiHitsAndAiDeathsOnly()
    {
        Animator animator = Spectator();
        Targetable player = Fighter<PlayerController>("player", TeamType.Player, Vector3.zero);
        Targetable ai = Fighter<AIController>("ai", TeamType.Enemy, Vector3.one);
        Play(0.2f);

        // A hit from the player itself, a hit with no source and the player's own death produce no
        // taunt within 0.6 s. Only the AI's hit, and then the AI's death at the player's hand,
        // each add one.
        PlayerController.Instance.TakeHit(new Hit(player));
        PlayerController.Instance.TakeHit(new Hit(null));
        player.Destroyable.Kill(null);
        Play(0.6f);
        Assert.Equal(0, Taunts(animator));

        PlayerController.Instance.TakeHit(new Hit(ai));
        Play(0.6f);
        Assert.Equal(1, Taunts(animator));

        ai.Destroyable.Kill(new Hit(player));
        Play(0.6f);
        Assert.Equal(2, Taunts(animator));
    }

    [Fact]
    public void CrowdCheersAiHitsAndPlayerSideDeathsAndBoosOtherAiDeaths()
    {
        Model[] models = { Wake(Add<Model>(Asleep("left"))), Wake(Add<Model>(Asleep("right"))) };
        EffectSet set = Asset<EffectSet>("m_effects", new[] { Effect("positive_react", Asleep("cheer")), Effect("negative_react", Asleep("boo")) });
        Wake(Add<SpectatorCrowdAudio>(Asleep("crowd"), "m_models", models, "m_effectSet", set));
        Targetable player = Fighter<PlayerController>("player", TeamType.Player, Vector3.zero);
        Targetable foe = Fighter<AIController>("foe", TeamType.Enemy, Vector3.one);
        Targetable friend = Fighter<AIController>("friend", TeamType.Player, Vector3.one);
        Play(0.1f);

        // Four events produce three sounds in this order: the foe's hit gives a cheer, the
        // player-side AI's death gives a cheer and the foe's death gives a boo. The player's own
        // death adds nothing. Both crowd models are expected to receive the same sequence.
        PlayerController.Instance.TakeHit(new Hit(foe));
        friend.Destroyable.Kill(null);
        foe.Destroyable.Kill(new Hit(player));
        player.Destroyable.Kill(null);

        Assert.Equal("cheer cheer boo", Children(models[0].transform));
        Assert.Equal("cheer cheer boo", Children(models[1].transform));
    }

    [Theory]
    [InlineData(ToggleEncounterProp.Type.Show, true, true)]
    [InlineData(ToggleEncounterProp.Type.Show, false, false)]
    [InlineData(ToggleEncounterProp.Type.Show, null, true)]
    [InlineData(ToggleEncounterProp.Type.Hide, true, false)]
    [InlineData(ToggleEncounterProp.Type.Hide, false, true)]
    [InlineData(ToggleEncounterProp.Type.Hide, null, false)]
    public void EncounterPropsShowOnlyWhenTheirConditionHoldsAndHideOnlyWhenItDoesNot(ToggleEncounterProp.Type type, bool? holds, bool active)
    {
        // A null Condition counts as holding: Show leaves the prop active and Hide deactivates it,
        // the same as a Condition whose m_result is true.
        Condition condition = holds.HasValue ? Asset<Condition>("m_result", holds.Value) : null;
        ToggleEncounterProp prop = Wake(Add<ToggleEncounterProp>(Asleep("prop"), "m_type", type, "m_condition", condition));
        Assert.Equal(active, prop.gameObject.activeSelf);
    }
}
