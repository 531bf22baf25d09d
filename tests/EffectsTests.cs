using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class EffectsTests : SceneTest
{
    /// <summary>
    /// A two-key gradient: from at time 0 and to at time 1.
    /// </summary>
    private static Gradient Blend(Color from, Color to)
    {
        return new Gradient { colorKeys = new[] { new GradientColorKey(from, 0f), new GradientColorKey(to, 1f) } };
    }

    /// <summary>
    /// The animator is returned on an object that is not yet woken, so a caller can change
    /// gradients first and then call Wake itself.
    /// </summary>
    private static RendererColorAnimator ColorAnimator(out Renderer renderer, params MaterialColorAnimation[] animations)
    {
        GameObject glow = Asleep("glow");
        renderer = Add<MeshRenderer>(glow, "sharedMaterials", new[] { new Material(new Shader("Lit")) });
        return Add<RendererColorAnimator>(glow, "m_renderer", renderer, "m_colorAnimations", animations);
    }

    /// <summary>
    /// Fades the named colour property from white to black.
    /// </summary>
    private static MaterialColorAnimation Darkening(string property)
    {
        return Set(new MaterialColorAnimation(), "m_propertyName", property, "m_gradient", Blend(Color.white, new Color(0f, 0f, 0f)));
    }

    [Fact]
    public void ColorAnimatorDrivesItsRenderersOwnMaterialAlongTheGradientOnEachEnable()
    {
        RendererColorAnimator animator = Wake(ColorAnimator(out Renderer renderer, Darkening("_Tint")));
        Play(0.75f, 0.25f);
        // After 0.75 s the red channel is expected at 0.5, halfway from white to black.
        Assert.Equal(0.5f, renderer.material.GetColor("_Tint").r);

        animator.enabled = false;
        Play(0.5f, 0.25f);
        // While disabled, the colour must hold at 0.5.
        Assert.Equal(0.5f, renderer.material.GetColor("_Tint").r);

        animator.enabled = true;
        // Re-enabling restarts the gradient at white. The colour then reaches black, and the
        // shared material is never written, so it still reads the default colour.
        Assert.Equal(Color.white, renderer.material.GetColor("_Tint"));
        Play(2f, 0.25f);
        Assert.Equal(new Color(0f, 0f, 0f), renderer.material.GetColor("_Tint"));
        Assert.Equal(default(Color), renderer.sharedMaterials[0].GetColor("_Tint"));
    }

    [Fact]
    public void ColorAnimatorSwapsOnlyTheNamedGradientAndDoesNothingWithoutARenderer()
    {
        RendererColorAnimator animator = ColorAnimator(out Renderer renderer, Darkening("_Tint"), Darkening("_Rim"));
        Color red = new Color(1f, 0f, 0f);
        // Only _Rim gets the flat red gradient. _Tint keeps its darkening gradient, which reads
        // white at the start.
        animator.SetGradient("_Rim", Blend(red, red));
        Wake(animator);
        Assert.Equal(red, renderer.material.GetColor("_Rim"));
        Assert.Equal(Color.white, renderer.material.GetColor("_Tint"));

        // With no renderer it must start nothing that would fail on a later frame.
        Wake(Add<RendererColorAnimator>(Asleep("unbound"), "m_colorAnimations", new[] { Darkening("_Tint") }));
        Play(1f);
    }

    /// <summary>
    /// A fade on _Cutoff with a 1 s increase and a 2 s decrease transition. Extra name/value pairs
    /// are applied after these and override them.
    /// </summary>
    private static ShaderEffect Fade(Shader shader, params object[] fields)
    {
        return Set(Set(new ShaderEffect(), "m_targetShader", shader, "m_shaderParameter", "_Cutoff",
            "m_increaseTransitionDuration", 1f, "m_decreaseTransitionDuration", 2f), fields);
    }

    /// <summary>
    /// Wakes a ShaderEffectController on body that only touches materials whose shader is in
    /// m_targetableShaders.
    /// </summary>
    private static ShaderEffectController Owner(GameObject body, Shader shader, params ShaderEffect[] effects)
    {
        return Wake(Add<ShaderEffectController>(body, "m_targetableShaders", new List<Shader> { shader }, "m_shaderEffects", new List<ShaderEffect>(effects)));
    }

    [Fact]
    public void ShaderEffectsGroupMaterialsByShaderAndMoveTheirFloatEachFrame()
    {
        Shader dissolve = new Shader("Dissolve");
        GameObject body = Asleep("body");
        Renderer own = Add<MeshRenderer>(body, "sharedMaterials", new[] { new Material(dissolve), new Material(new Shader("Other")) });
        Renderer arm = Add<SkinnedMeshRenderer>(Asleep("arm", body.transform), "sharedMaterials", new[] { new Material(dissolve) });
        ShaderEffectController owner = Owner(body, dissolve, Fade(dissolve), Fade(new Shader("Unlisted"), "m_shaderParameter", "_Other"),
            Fade(dissolve, "m_shaderParameter", "_Snap", "m_increaseTransitionDuration", 0f, "m_decreaseTransitionDuration", 0f));
        // Before any count change, every parameter handled by a listed-shader effect reads 1.
        Assert.Equal(1f, own.materials[0].GetFloat("_Cutoff"));
        Assert.Equal(1f, own.materials[0].GetFloat("_Snap"));

        owner.ApplyIncreaseDelta(1);
        Play(0.5f);
        // A count of +1 moves _Cutoff down over the 1 s increase transition: 1 → 0.5 after 0.5 s.
        // _Snap has zero durations and jumps straight to 0. The child's skinned renderer follows
        // too.
        Assert.Equal(0.5f, own.materials[0].GetFloat("_Cutoff"), 3);
        Assert.Equal(0f, own.materials[0].GetFloat("_Snap"));
        Assert.Equal(0.5f, arm.materials[0].GetFloat("_Cutoff"), 3);

        owner.ApplyIncreaseDelta(-1);
        Play(0.5f);
        // At −1, arm rises over the 2 s decrease transition: 0.5 + 0.5 / 2 = 0.75. The material
        // with another shader, the shared material and the unlisted shader's _Other are all left
        // at 0.
        Assert.Equal(0.75f, arm.materials[0].GetFloat("_Cutoff"), 3);
        Assert.Equal(0f, own.materials[1].GetFloat("_Cutoff"));
        Assert.Equal(0f, own.sharedMaterials[0].GetFloat("_Cutoff"));
        Assert.Equal(0f, own.materials[0].GetFloat("_Other"));
    }

    [Fact]
    public void ShaderEffectTurnsOnlyWhenTheCountsSignCrossesAndSwapsKeywordsAndVisibilityCounts()
    {
        Shader dissolve = new Shader("Dissolve");
        GameObject body = Asleep("body");
        Renderer own = Add<MeshRenderer>(body, "sharedMaterials", new[] { new Material(dissolve) });
        Renderer cloak = Add<MeshRenderer>(Asleep("cloak", body.transform), "sharedMaterials", new[] { new Material(new Shader("Other")) });
        ShaderEffectController owner = Owner(body, dissolve, Fade(dissolve, "m_onIncreaseShaderKeyword", "GROW", "m_onDecreaseShaderKeyword", "SHRINK",
            "m_decreaseTransitionDuration", 1f, "m_rendererVisibleAtMinTime", 1));
        Material material = own.materials[0];

        // The count goes 1, 2, 1 and never returns to zero. The test expects one increase: GROW is
        // set and the dissolve renderer is hidden, while the cloak renderer, whose shader is not
        // listed, stays enabled.
        owner.ApplyIncreaseDelta(1);
        owner.ApplyIncreaseDelta(1);
        owner.ApplyIncreaseDelta(-1);
        Play(0.1f);
        Assert.True(material.IsKeywordEnabled("GROW"));
        Assert.False(own.enabled);
        Assert.True(cloak.enabled);

        Play(1f);
        // Once the 1 s increase transition ends, GROW is cleared and _Cutoff rests at 0. The
        // renderer stays hidden.
        Assert.False(material.IsKeywordEnabled("GROW"));
        Assert.Equal(0f, material.GetFloat("_Cutoff"));
        Assert.False(own.enabled);

        // This brings the count to zero, so the decrease runs with SHRINK over 1 s. It ends at
        // _Cutoff 1, with the keyword cleared and the renderer shown again.
        owner.ApplyIncreaseDelta(-1);
        Play(0.1f);
        Assert.True(material.IsKeywordEnabled("SHRINK"));
        Play(1f);
        Assert.False(material.IsKeywordEnabled("SHRINK"));
        Assert.Equal(1f, material.GetFloat("_Cutoff"));
        Assert.True(own.enabled);
    }

    [Fact]
    public void ShaderEffectTriggersItsEffectsFromTheControllersEffectSetOnceControllerAndModelAreSet()
    {
        Shader dissolve = new Shader("Dissolve");
        GameObject body = Asleep("body");
        Add<MeshRenderer>(body, "sharedMaterials", new[] { new Material(dissolve) });
        Controller controller = Add<Controller>(body, "m_effectSet", Asset<EffectSet>("m_effects", new[] { Effect("grow", Asleep("sparks")), Effect("shrink", Asleep("smoke")) }));
        Model model = Add<Model>(body);
        ShaderEffect fade = Fade(dissolve, "m_onIncreaseTimeEffect", "grow", "m_onDecreaseTimeEffect", "shrink");
        ShaderEffectController owner = Owner(body, dissolve, fade);
        // The effects are named in the controller's EffectSet and spawn on the model, so both
        // Controller and Model are assigned before the count changes.
        fade.Controller = controller;
        fade.Model = model;

        owner.ApplyIncreaseDelta(1);
        Play(0.1f);
        Assert.Equal("sparks", Children(body.transform));
        Play(1f);
        // Only one increase is applied, yet after 1.1 s both spawns are expected, sparks first and
        // then smoke.
        Assert.Equal("sparks smoke", Children(body.transform));
    }

    private static ShaderFloatTween FloatTween(params object[] fields)
    {
        // Tweens _Glow from 2 to 6 on the "skin" node group. Extra pairs override fields before
        // Wake.
        return Wake(Set(Add<ShaderFloatTween>(Asleep("tween"), "m_variable", "_Glow", "m_value", new Vector2(2f, 6f), "m_multiNodes", new[] { "skin" }), fields));
    }

    [Fact]
    public void FloatTweenPlaysOnceOnTheModelsGroupAndIsActiveUntilTheEndValueIsWritten()
    {
        Model model = Skin(out Material skin);
        ShaderFloatTween tween = FloatTween();
        tween.Play(model);
        Assert.True(tween.IsActive);
        // Play writes the start value 2 at once.
        Assert.Equal(2f, skin.GetFloat("_Glow"));

        Play(0.5f);
        // Halfway through, the value is 4. After 1.1 s the end value 6 is written and the tween
        // reports inactive.
        Assert.Equal(4f, skin.GetFloat("_Glow"), 2);
        Play(0.6f);
        Assert.Equal(6f, skin.GetFloat("_Glow"));
        Assert.False(tween.IsActive);
    }

    [Fact]
    public void FloatTweenLoopsUntilStoppedAndSnapWritesTheValueAtACurvePosition()
    {
        Model model = Skin(out Material skin);
        ShaderFloatTween tween = FloatTween("m_duration", 2f, "m_curve", AnimationCurve.Linear(0f, 0f, 1f, 1f), "m_loop", true);
        tween.Play(model);
        Play(3f);
        Assert.True(tween.IsActive);
        // With a 2 s linear curve, looping, 3 s is 1 s into the second loop. That is position 0.5,
        // giving 2 + 0.5 × 4 = 4.
        Assert.Equal(4f, skin.GetFloat("_Glow"), 2);

        tween.Stop();
        Play(0.5f);
        Assert.False(tween.IsActive);
        Assert.Equal(4f, skin.GetFloat("_Glow"), 2);

        // Stopping freezes the value. Snap then writes position 0.25 directly: 2 + 0.25 × 4 = 3.
        tween.Snap(model, 0.25f);
        Assert.Equal(3f, skin.GetFloat("_Glow"));
    }

    [Fact]
    public void BrimstoneTurnsItsKeywordOnWithItsMaterialPropertiesAndOffLeavingThem()
    {
        Model model = Skin(out Material skin);
        Texture2D lava = new Texture2D(4, 4);
        Color glow = new Color(4f, 2f, 0f);
        GameObject holder = Asleep("brimstone");
        ShaderKeywordBrimstone on = Add<ShaderKeywordBrimstone>(holder, "m_keyword", "BRIMSTONE", "m_enabled", true, "m_multiNodes", new[] { "skin" },
            "m_setMaterialProperties", true, "m_brimstoneLavaFlow", lava, "m_brimstoneGlowColor", glow);
        ShaderKeywordBrimstone off = Wake(Add<ShaderKeywordBrimstone>(holder, "m_keyword", "BRIMSTONE", "m_multiNodes", new[] { "skin" }));

        // Turning the keyword on also writes the lava texture, glow colour and strength 1, and the
        // component is not active afterwards.
        on.Play(model);
        Assert.True(skin.IsKeywordEnabled("BRIMSTONE"));
        Assert.Same(lava, skin.GetTexture("_BrimstoneLavaFlow"));
        Assert.Equal(glow, skin.GetColor("_BrimstoneGlowColor"));
        Assert.Equal(1f, skin.GetFloat("_BrimstoneStrength"));
        Assert.False(on.IsActive);

        skin.SetFloat("_BrimstoneStrength", 0.5f);
        // The off instance clears the keyword but must leave the strength at 0.5.
        off.Play(model);
        Assert.False(skin.IsKeywordEnabled("BRIMSTONE"));
        Assert.Equal(0.5f, skin.GetFloat("_BrimstoneStrength"));
    }

    private static ShaderPropertyTween PropertyTween(out Renderer renderer)
    {
        // _Fade starts at m_defaultValue 0.2 in the renderer's property block, not in a material.
        ShaderPropertyTween tween = Wake(Add<ShaderPropertyTween>(Asleep("fade"), "m_shaderProperty", "_Fade", "m_defaultValue", 0.2f));
        renderer = tween.GetComponent<Renderer>();
        return tween;
    }

    private static float Block(Renderer renderer)
    {
        MaterialPropertyBlock block = new MaterialPropertyBlock();
        renderer.GetPropertyBlock(block);
        return block.GetFloat("_Fade");
    }

    [Fact]
    public void PropertyTweenWaitsItsDelayAnimatesAlongTheCurveThenCallsBackAndDisablesItself()
    {
        ShaderPropertyTween tween = PropertyTween(out Renderer renderer);
        int calls = 0;
        Assert.Equal(0.2f, Block(renderer));

        // The arguments are read as target 1, time 1 and delay 0.5. For the first 0.5 s the block
        // holds 0.2. After 0.25 s more it is 0.2 + 0.25 × 0.8 = 0.4.
        tween.LerpToValue(1f, 1f, 0.5f, () => calls++);
        Play(0.5f, 0.25f);
        Assert.Equal(0.2f, Block(renderer));
        Play(0.25f, 0.25f);
        Assert.Equal(0.4f, Block(renderer), 4);
        Assert.Equal(0, calls);
        // At the end the target is written, the callback runs exactly once and the tween disables
        // itself.
        Play(1f, 0.25f);
        Assert.Equal(1f, Block(renderer), 4);
        Assert.Equal(1, calls);
        Assert.False(tween.enabled);

        // With zero time and a 0.5 s delay, the value jumps to 0.3 after the delay and the
        // callback runs again.
        tween.LerpToValue(0.3f, 0f, 0.5f, () => calls++);
        Play(1f, 0.25f);
        Assert.Equal(0.3f, Block(renderer));
        Assert.Equal(2, calls);
    }

    [Fact]
    public void PropertyTweenWithNoTimeAndNoDelayAppliesAtOnceAndCallsBack()
    {
        ShaderPropertyTween tween = PropertyTween(out Renderer renderer);
        int calls = 0;
        tween.LerpToValue(0.7f, 0f, 0f, () => calls++);
        Assert.Equal(0.7f, Block(renderer));
        Assert.Equal(1, calls);
        Assert.False(tween.enabled);
    }

    [Fact]
    public void PropertyTweenControllerPlaysItsPropertyOnTheModelAndIsDoneOnlyOnceItEndsOrStops()
    {
        Model model = Skin(out Material skin);
        GameObject prefab = Asleep("glow");
        ShaderFloatTween tween = Add<ShaderFloatTween>(prefab, "m_variable", "_Glow", "m_value", new Vector2(0f, 1f), "m_multiNodes", new[] { "skin" });
        Add<ShaderPropertyTweenController>(prefab, "m_propertyTween", tween);
        EffectSet set = Effects(Effect("glow", prefab));

        // The instance is done only after the tween's end value 1 has been written.
        EffectInstance glow = set.Trigger("glow", model);
        Assert.False(glow.IsDone);
        Play(1.1f);
        Assert.True(glow.IsDone);
        Assert.Equal(1f, skin.GetFloat("_Glow"));

        // A second trigger makes a fresh instance. Stopping its controller marks it done without
        // waiting.
        EffectInstance stopped = set.Trigger("glow", model);
        Assert.False(stopped.IsDone);
        ((ShaderPropertyTweenController)stopped.Controllers[0]).Stop();
        Assert.True(stopped.IsDone);
        Assert.False(tween.IsActive);
    }

    [Fact]
    public void ShowHideRendererTogglesTheNodesOfTheFirstActiveSiblingModelButNeverItsRoot()
    {
        GameObject rig = Asleep("rig");
        GameObject old = Asleep("old", rig.transform);
        Add<Model>(old);
        Renderer oldHead = Add<MeshRenderer>(Asleep("Head", old.transform));
        old.SetActive(false);
        GameObject body = Asleep("body", rig.transform);
        Add<Model>(body);
        Renderer root = Add<MeshRenderer>(body);
        Renderer head = Add<MeshRenderer>(Asleep("Head", body.transform));
        Renderer cape = Add<SkinnedMeshRenderer>(Asleep("Cape", body.transform));
        // Head and Cape exist under body, Tail exists nowhere, and the empty name would match the
        // model's root.
        ShowHideRenderer hide = Add<ShowHideRenderer>(Asleep("fx", rig.transform), "m_nodes", new[]
        {
            new ShowHideRenderer.AttachActive { attachNode = "Head" },
            new ShowHideRenderer.AttachActive { attachNode = "Cape" },
            new ShowHideRenderer.AttachActive { attachNode = "Tail" },
            new ShowHideRenderer.AttachActive { attachNode = "" }
        });
        rig.SetActive(true);

        // With no model given, the first active sibling Model is used, so body's Head and Cape
        // renderers go off. The inactive old model's Head and body's own root renderer stay
        // enabled.
        hide.Play(null);
        Assert.False(head.enabled || cape.enabled);
        Assert.True(root.enabled && oldHead.enabled);
    }

    private static EffectInstance Flash(out GameObject flash)
    {
        Model model = Wake(Add<Model>(Asleep("body")));
        GameObject prefab = Asleep("flash");
        // The switch sits on a child of the prefab, so its parent is the spawned flash object, the
        // model's first child.
        Add<SetEnableEffectController>(Asleep("switch", prefab.transform), "m_time", 1f);
        EffectInstance instance = Effects(Effect("flash", prefab)).Trigger("flash", model);
        flash = model.transform.GetChild(0).gameObject;
        return instance;
    }

    [Fact]
    public void SetEnableControllerSwitchesItsParentAfterItsTimeAndOnlyThenIsDone()
    {
        EffectInstance instance = Flash(out GameObject flash);
        // The switch is due at 1 s: at 0.9 s the flash is still active, and by 1.1 s it is off and
        // the instance is done.
        Play(0.9f);
        Assert.True(flash.activeSelf);
        Assert.False(instance.IsDone);
        Play(0.2f);
        Assert.False(flash.activeSelf);
        Assert.True(instance.IsDone);
    }

    [Fact]
    public void SetEnableControllerDisabledBeforeItsTimeCancelsTheSwitch()
    {
        EffectInstance instance = Flash(out GameObject flash);
        // Disabling the controller before 1 s means the flash stays on and the instance is never
        // done.
        instance.Controllers[0].enabled = false;
        Play(2f);
        Assert.True(flash.activeSelf);
        Assert.False(instance.IsDone);
    }

    private static SoundEffectController Voice(float clipSeconds, params object[] fields)
    {
        // The clip has clipSeconds × 1000 samples at 1000 Hz, so it lasts clipSeconds. The delay
        // is fixed at 0.2 s.
        SoundSet sounds = Asset<SoundSet>("m_clips", new[] { AudioClip.Create("hum", (int)(clipSeconds * 1000f), 1, 1000, false) });
        return Set(Add<SoundEffectController>(Asleep("voice"), "m_soundSet", sounds, "m_delayMin", 0.2f, "m_delayMax", 0.2f), fields);
    }

    [Fact]
    public void SoundPlaysAPickedClipAfterItsDelayWithItsScalarsUntilTheClipEndsAndRestoresOnDisable()
    {
        Model model = Wake(Add<Model>(Asleep("crowd")));
        SoundEffectController prefab = Voice(1f, "m_volumeScalarMin", 0.5f, "m_volumeScalarMax", 0.5f, "m_pitchScalarMin", 2f, "m_pitchScalarMax", 2f);
        prefab.GetComponent<AudioSource>().volume = 0.8f;
        EffectInstance hum = Effects(Effect("hum", prefab.gameObject)).Trigger("hum", model);
        AudioSource source = hum.Controllers[0].GetComponent<AudioSource>();

        Play(0.1f);
        Assert.False(source.isPlaying);
        Play(0.2f);
        Assert.True(source.isPlaying);
        Assert.Equal("hum", source.clip.name);
        // The volume scalar applies to the prefab's 0.8: 0.8 × 0.5 = 0.4. The pitch scalar gives
        // 2.
        Assert.Equal(0.4f, source.volume, 4);
        Assert.Equal(2f, source.pitch);
        Assert.False(hum.IsDone);

        // At pitch 2, the 1 s clip lasts 0.5 s, from 0.2 s to 0.7 s, so it has stopped by 0.9 s
        // and the instance is done. Deactivating the object restores volume 0.8 and pitch 1.
        Play(0.6f);
        Assert.False(source.isPlaying);
        Assert.True(hum.IsDone);
        source.gameObject.SetActive(false);
        Assert.Equal(0.8f, source.volume);
        Assert.Equal(1f, source.pitch);
    }

    [Fact]
    public void SoundFadesInAndEmitEndsItWithAFadeOutOrAtOnce()
    {
        SoundEffectController fading = Wake(Voice(10f, "m_delayMin", 0.1f, "m_delayMax", 0.1f, "m_fadeInDuration", 1f, "m_fadeOutDuration", 0.5f));
        SoundEffectController abrupt = Wake(Voice(10f, "m_delayMin", 0.1f, "m_delayMax", 0.1f));
        Play(0.6f);
        // After the 0.1 s delay, 0.5 s of a 1 s fade-in gives volume 0.5.
        Assert.Equal(0.5f, fading.AudioSource.volume, 2);

        // Writing emit ends both voices: the fading one over its 0.5 s fade-out, the abrupt one at
        // once. From 0.5 the volume drops 2 per second, so it is 0.1 after 0.2 s and 0 and stopped
        // after 0.4 s.
        fading.emit = true;
        abrupt.emit = false;
        Assert.False(abrupt.AudioSource.isPlaying);
        Play(0.2f);
        Assert.Equal(0.1f, fading.AudioSource.volume, 2);
        Assert.True(fading.AudioSource.isPlaying);
        Play(0.2f);
        Assert.False(fading.AudioSource.isPlaying);
        Assert.Equal(0f, fading.AudioSource.volume);
    }

    [Fact]
    public void SoundPreSimulateSeeksPlaysOrStopsByTimelineTimeAndWithoutAClipIsDoneAtOnce()
    {
        SoundEffectController voice = Wake(Voice(1f));
        AudioSource source = voice.AudioSource;
        voice.PreSimulate(0.3f, 0.1f, false, false);
        Assert.False(source.isPlaying);
        // Both seeks are expected at the first argument plus 0.1. Only a true third argument
        // starts playback, and 1 + 0.1 lies past the 1 s clip, so that call stops the source.
        Assert.Equal(0.4f, source.time, 4);
        voice.PreSimulate(0.5f, 0.1f, true, false);
        Assert.True(source.isPlaying);
        Assert.Equal(0.6f, source.time, 4);
        voice.PreSimulate(1f, 0.1f, true, false);
        Assert.False(source.isPlaying);

        // An empty SoundSet leaves no clip to play, so the controller is done at once.
        SoundEffectController silent = Wake(Set(Voice(1f), "m_soundSet", Asset<SoundSet>()));
        silent.PreSimulate(0.3f, 0.1f, true, true);
        Assert.True(silent.IsDone);
    }

    private static EffectSet Burst(out Model model, out Transform hand)
    {
        GameObject body = Asleep("body");
        hand = Asleep("hand", body.transform).transform;
        model = Wake(Add<Model>(body));
        GameObject spark = Asleep("spark");
        Add<ShaderPropertyTweenController>(spark);
        // The hand node exists on the model and the missing node does not, so the voice prefab is
        // expected under the model's root instead.
        return Effects(new Effect { name = "burst", attachments = new[]
        {
            new Effect.Attachment { attachNode = "hand", prefab = spark },
            new Effect.Attachment { attachNode = "missing", prefab = Voice(1f).gameObject }
        } });
    }

    [Fact]
    public void TriggerSpawnsTheEffectsPrefabsAtTheModelsAttachNodesAndStartsTheirControllers()
    {
        EffectInstance burst = Burst(out Model model, out Transform hand).Trigger("burst", model);
        Assert.Equal("spark", Children(hand));
        Assert.Equal("hand voice", Children(model.transform));
        Assert.True(hand.GetChild(0).gameObject.activeInHierarchy);
        // One controller per attachment. The voice starts after its 0.2 s delay, so it is playing
        // by 0.3 s.
        Assert.Equal(2, burst.Controllers.Count);
        Play(0.3f);
        Assert.True(burst.Controllers[1].GetComponent<AudioSource>().isPlaying);
    }

    [Fact]
    public void TriggerStartsOnlyTheChannelAskedForAndNothingForAnUnknownOrNullName()
    {
        EffectSet set = Burst(out Model model, out Transform hand);
        // Asking for the Audio channel starts only the sound controller.
        EffectInstance audio = set.Trigger("burst", model, null, EffectController.EffectChannel.Audio);
        Assert.IsType<SoundEffectController>(Assert.Single(audio.Controllers));

        // An unknown or null name returns null and spawns nothing, so the model still holds only
        // the first trigger's children.
        Assert.Null(set.Trigger("unknown", model));
        Assert.Null(set.Trigger(null, model));
        Assert.Equal("hand voice", Children(model.transform));
    }

    private static Transform Skeleton()
    {
        // A three-bone chain: Hips, then Spine, then Head.
        Transform hips = new GameObject("Hips").transform, spine = new GameObject("Spine").transform;
        spine.parent = hips;
        new GameObject("Head").transform.parent = spine;
        return hips;
    }

    [Fact]
    public void SkinnedHelpersRebindRenderersToAnotherSkeletonByBoneName()
    {
        Transform skeleton = Skeleton(), spine = skeleton.GetChild(0);
        SkinnedAttachment armor = Wake(Add<SkinnedAttachment>(Asleep("armor"), "m_rootName", "Hips", "m_boneNames", new[] { "Head", "Spine" }));
        armor.RemapBones(skeleton);
        SkinnedMeshRenderer armorRenderer = armor.GetComponent<SkinnedMeshRenderer>();
        Assert.Same(skeleton, armorRenderer.rootBone);
        // Bones are found by name under the root and kept in m_boneNames order, so Head comes
        // before Spine.
        Assert.Equal(new[] { spine.GetChild(0), spine }, armorRenderer.bones);

        Transform other = Skeleton();
        SkinnedMeshRenderer body = new GameObject("body").AddComponent<SkinnedMeshRenderer>();
        body.rootBone = other;
        body.localBounds = new Bounds(Vector3.one, Vector3.one);
        SkinnedMeshCopy cape = Wake(Add<SkinnedMeshCopy>(Asleep("cape"), "m_copyFrom", body));
        SkinnedMeshRenderer capeRenderer = cape.GetComponent<SkinnedMeshRenderer>();
        capeRenderer.bones = new[] { spine, skeleton };
        cape.Copy();
        // Copy maps each existing bone to the same-named bone under the source renderer's root. It
        // also takes that root and the source's local bounds.
        Assert.Equal(new[] { other.GetChild(0), other }, capeRenderer.bones);
        Assert.Same(other, capeRenderer.rootBone);
        Assert.Equal(body.localBounds, capeRenderer.localBounds);
    }

    [Fact]
    public void SolverIterationsAreSetAtStartAndWorldScaleHoldsUnderAScaledParent()
    {
        Rigidbody[] bodies = { new GameObject("a").AddComponent<Rigidbody>(), new GameObject("b").AddComponent<Rigidbody>() };
        Wake(Add<SolverItterationCount>(Asleep("solver"), "m_rigidBodies", bodies, "m_solverIterationCount", 12));
        GameObject parent = Asleep("parent");
        parent.transform.localScale = new Vector3(2f, 4f, 0.5f);
        WorldScale child = Add<WorldScale>(Asleep("child", parent.transform), "m_scale", new Vector3(1f, 2f, 1f));
        parent.SetActive(true);
        Play(0.1f);
        Assert.All(bodies, body => Assert.Equal(12, body.solverIterations));
        // WorldScale divides by the parent's scale: (1 / 2, 2 / 4, 1 / 0.5) = (0.5, 0.5, 2).
        Assert.Equal(new Vector3(0.5f, 0.5f, 2f), child.transform.localScale);

        parent.transform.localScale = Vector3.one;
        Play(0.1f);
        // After the parent goes back to scale 1, one more frame is enough for the world scale to
        // be (1, 2, 1) again.
        Assert.Equal(new Vector3(1f, 2f, 1f), child.transform.lossyScale);
    }
}
