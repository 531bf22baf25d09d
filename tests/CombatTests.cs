using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class CombatTests : SceneTest
{
    /// <summary>
    /// Shorthand that builds every fighter with the base Controller, passing any extra name/value
    /// field pairs through.
    /// </summary>
    private static Targetable Fighter(string name, TeamType team, Vector3 position, params object[] fields)
    {
        return Fighter<Controller>(name, team, position, fields);
    }

    /// <summary>
    /// Joins the names in the order the list yields them, so assertions also check ordering.
    /// </summary>
    private static string Names(BetterList<Targetable> targets)
    {
        List<string> names = new List<string>();
        foreach (Targetable target in targets) names.Add(target.name);
        return string.Join(" ", names);
    }

    /// <summary>
    /// A world object of radius 1 on layer 0 (the default), optionally placed in local space under
    /// a parent.
    /// </summary>
    private static GameObject Wall(Vector3 position, Transform parent = null)
    {
        GameObject wall = new GameObject("wall");
        wall.transform.parent = parent;
        wall.transform.localPosition = position;
        wall.AddComponent<SphereCollider>().radius = 1f;
        return wall;
    }

    [Fact]
    public void TeamRulesFollowEachSidesEnemyMaskAndMoveTheShapeLayer()
    {
        Targetable player = Fighter("player", TeamType.Player, Vector3.zero);
        Targetable ally = Fighter("ally", TeamType.Player, Vector3.zero);
        Targetable enemy = Fighter("enemy", TeamType.Enemy, Vector3.zero);
        Targetable neutral = Fighter("neutral", TeamType.Neutral, Vector3.zero);
        Targetable turncoat = Fighter("turncoat", TeamType.Enemy, Vector3.zero);
        turncoat.Team = TeamType.Player;
        Play(0.1f);

        Assert.Equal(RelationshipType.Self, player.GetRelationship(player));
        Assert.Equal(RelationshipType.Ally, player.GetRelationship(ally));
        Assert.Equal(RelationshipType.Enemy, player.GetRelationship(enemy));
        Assert.Equal(RelationshipType.Neutral, player.GetRelationship(neutral));
        // Relationships are not symmetric: the player sees the neutral as Neutral, but the neutral
        // sees the player as Enemy.
        Assert.Equal(RelationshipType.Enemy, neutral.GetRelationship(player));
        // The last check is false because an object's relation to itself is Self, never Enemy.
        Assert.True(player.IsAlly(ally) && !player.IsAlly(enemy) && player.IsNeutral(neutral) && !enemy.IsEnemy(enemy));

        Assert.Equal(TeamType.Enemy, player.GetOppositeTeam());
        Assert.Equal(TeamType.Player, enemy.GetOppositeTeam());
        Assert.Equal(TeamType.None, neutral.GetOppositeTeam());
        // The enemy teams are the ones a side is hostile to. The opposing teams are every team but
        // its own: the player's enemy team is Enemy, but its opposing teams also include Neutral.
        Assert.Equal(TeamType.Player, enemy.GetEnemyTeams());
        Assert.Equal(TeamType.Player | TeamType.Enemy, neutral.GetEnemyTeams());
        Assert.Equal(TeamType.Enemy | TeamType.Neutral, player.GetOpposingTeams());
        Assert.Equal(TeamType.Player | TeamType.Neutral, enemy.GetOpposingTeams());
        Assert.Equal(TeamType.Player | TeamType.Enemy, neutral.GetOpposingTeams());

        // The Player team puts the shape on layer 11 and Neutral on 13. Changing Team after
        // creation moves the layer, so the turncoat, created as Enemy and switched to Player,
        // reads 11.
        Assert.Equal(11, player.Shape.gameObject.layer);
        Assert.Equal(11, turncoat.Shape.gameObject.layer);
        enemy.Team = TeamType.Neutral;
        Assert.Equal(13, enemy.Shape.gameObject.layer);
    }

    [Fact]
    public void CanAttackRefusesSelfNullAlliesAndDisabledInactiveHiddenUndestroyableOrDeadTargets()
    {
        Targetable player = Fighter("player", TeamType.Player, Vector3.zero);
        Targetable hidden = Fighter("hidden", TeamType.Enemy, Vector3.zero), disabled = Fighter("disabled", TeamType.Enemy, Vector3.zero);
        Targetable inactive = Fighter("inactive", TeamType.Enemy, Vector3.zero), dead = Fighter("dead", TeamType.Enemy, Vector3.zero);
        // Built from a lone Targetable instead of through Fighter; it must be refused like the
        // disabled, hidden, inactive and dead fighters.
        Targetable bare = Wake(Add<Targetable>(Asleep("bare"), "m_team", TeamType.Enemy));
        hidden.Hidden = true;
        disabled.enabled = false;
        inactive.gameObject.SetActive(false);
        dead.Destroyable.Kill(null);

        Assert.True(player.CanAttack(Fighter("enemy", TeamType.Enemy, Vector3.zero)));
        Assert.True(player.CanAttack(Fighter("neutral", TeamType.Neutral, Vector3.zero)));
        // This list also covers the attacker itself, a null target and a same-team ally.
        Assert.All(new[] { player, null, Fighter("ally", TeamType.Player, Vector3.zero), hidden, disabled, inactive, dead, bare },
            target => Assert.False(player.CanAttack(target)));
    }

    [Fact]
    public void EnabledTargetablesRegisterAndShowTheirShapeAndDisabledOnesLeaveAndHideIt()
    {
        new GameObject("combat").AddComponent<CombatManager>();
        Targetable target = Fighter("target", TeamType.Enemy, Vector3.zero);
        // CombatManager.Targets follows the Targetable's enabled flag. The shape object is
        // switched off and on with it.
        Assert.Equal(new[] { target }, CombatManager.Instance.Targets);
        Assert.True(target.Shape.gameObject.activeSelf);

        target.enabled = false;
        Assert.Empty(CombatManager.Instance.Targets);
        Assert.False(target.Shape.gameObject.activeSelf);

        target.enabled = true;
        Assert.Equal(new[] { target }, CombatManager.Instance.Targets);
    }

    [Fact]
    public void DistanceIsPlanarLessTheTargetsRadiusAndAngleLiesInThePlane()
    {
        Targetable source = Fighter("source", TeamType.Player, new Vector3(0f, 5f, 0f));
        Targetable round = Fighter("round", TeamType.Enemy, new Vector3(3f, 0f, 4f), "m_useRadiusInCombat", true, "m_radius", 2f);

        // Only x and z count: the planar offset (3, 4) gives 25. Round's radius 2 is then taken
        // off as 25 − 2² = 21, but not in the other direction, because source has no radius in
        // combat.
        Assert.Equal(21f, source.DistanceSq(round));
        Assert.Equal(25f, round.DistanceSq(source));
        Assert.Equal(Mathf.Sqrt(21f), source.Distance(round));
        // The point (3, 9, 5) lies 1 unit from round in the plane, so 1 − 4 = −3. Distance clamps
        // this to 0 instead of taking a root.
        Assert.Equal(-3f, Targetable.DistanceSq(round, new Vector3(3f, 9f, 5f)));
        Assert.Equal(Mathf.Sqrt(21f), Targetable.Distance(round, Vector3.zero));
        Assert.Equal(0f, Targetable.Distance(round, new Vector3(3f, 9f, 5f)));

        // Facing (0, 0, 1), the offset (3, 4) is atan(3/4) ≈ 36.87° off forward. Against (1, 0, 0)
        // it is atan(4/3) ≈ 53.13°. A point straight above round reads 0.
        Assert.Equal(36.87f, source.Angle(round), 2);
        Assert.Equal(53.13f, source.Angle(round, new Vector3(1f, 0f, 0f)), 2);
        Assert.Equal(36.87f, Targetable.Angle(round, Vector3.zero, Vector3.forward), 2);
        Assert.Equal(0f, Targetable.Angle(round, new Vector3(3f, 7f, 4f), Vector3.forward));
    }

    [Fact]
    public void LineOfSightIsBlockedOnlyByDefaultLayerObjectsOfNeitherSide()
    {
        Targetable source = Fighter("source", TeamType.Player, Vector3.zero);
        Targetable target = Fighter("target", TeamType.Enemy, new Vector3(0f, 0f, 10f));
        Targetable ghost = Fighter("ghost", TeamType.Enemy, new Vector3(0f, 0f, 10f), "m_ignoreLOS", true);
        Play(0.1f);
        Assert.True(source.LOS(target));

        GameObject wall = Wall(new Vector3(0f, 0f, 5f));
        Assert.False(source.LOS(target));
        // The ghost has m_ignoreLOS, so LOS reports it visible while CheckLOS still sees the wall
        // in the way.
        Assert.True(source.LOS(ghost));
        Assert.False(source.CheckLOS(ghost));

        // Layer 13 is the Neutral shape layer, so a wall moved there no longer blocks.
        wall.layer = 13;
        Assert.True(source.LOS(target));
        wall.layer = 0;
        // The local offset (0, 0, −5) under a target at z = 10 puts the wall back at world (0, 0,
        // 5). It now belongs to the target's own hierarchy, and the test expects it not to block.
        wall.transform.parent = target.transform;
        wall.transform.localPosition = new Vector3(0f, 0f, -5f);
        Assert.True(source.LOS(target));
    }

    [Fact]
    public void EnumerationsFilterByTeamStateRadiusAndSight()
    {
        new GameObject("combat").AddComponent<CombatManager>();
        Targetable self = Fighter("self", TeamType.Player, Vector3.zero);
        Fighter("near", TeamType.Enemy, new Vector3(0f, 0f, 3f));
        Fighter("far", TeamType.Enemy, new Vector3(0f, 0f, 20f));
        Fighter("hidden", TeamType.Enemy, new Vector3(0f, 0f, -2f)).Hidden = true;
        Fighter("dead", TeamType.Enemy, new Vector3(-4f, 0f, 0f)).Destroyable.Kill(null);
        Fighter("walled", TeamType.Enemy, new Vector3(8f, 0f, 0f));
        Fighter("neutral", TeamType.Neutral, new Vector3(0f, 0f, 1f));
        Fighter("ally", TeamType.Player, new Vector3(1f, 0f, 0f));
        Wall(new Vector3(5f, 0f, 0f));
        Play(0.1f);

        // Team filters keep creation order, so neutral is appended after the enemies when both
        // teams are asked for. The ally and self never appear.
        Assert.Equal("near far hidden dead walled", Names(self.EnumerateAll(TeamType.Enemy)));
        Assert.Equal("near far hidden dead walled neutral", Names(self.EnumerateAll(TeamType.Enemy | TeamType.Neutral)));
        // Only the alive, unhidden filter drops hidden and dead. The radius filters keep them.
        Assert.Equal("near far walled", Names(self.EnumerateAllAliveUnHidden(TeamType.Enemy)));
        // At radius 10, far (z = 20) drops out. walled at x = 8 stays in range but is behind the
        // wall at x = 5, so only the LOS variant removes it.
        Assert.Equal("near hidden dead walled", Names(self.EnumerateWithinRadius(10f, TeamType.Enemy)));
        Assert.Equal("near hidden dead", Names(self.EnumerateWithinRadiusLOS(10f, TeamType.Enemy)));
    }

    [Fact]
    public void CastsFindTheTeamsShapesAlongARayOrASweptCapsule()
    {
        Targetable self = Fighter("self", TeamType.Player, Vector3.zero);
        Fighter("ahead", TeamType.Enemy, new Vector3(0f, 0f, 5f));
        Fighter("aside", TeamType.Enemy, new Vector3(1.2f, 0f, 6f));
        Fighter("beyond", TeamType.Enemy, new Vector3(0f, 0f, 20f));
        Fighter("ally", TeamType.Player, new Vector3(0f, 0f, 3f));
        Play(0.1f);

        // The thin cast along +z reaches ahead at z = 5 but not aside, which is 1.2 units off the
        // line, nor beyond at z = 20, past the 10-unit length. Widening it with 1 and 2 takes in
        // aside as well. Self at the origin is never listed.
        Assert.Equal("ahead", Names(self.EnumerateWithinCast(Vector3.forward, 10f, 0f, 0f, TeamType.Enemy)));
        Assert.Equal("ahead aside", Names(self.EnumerateWithinCast(Vector3.forward, 10f, 1f, 2f, TeamType.Enemy)));
        Assert.Equal("ally", Names(self.EnumerateWithinCast(Vector3.forward, 10f, 1f, 2f, TeamType.Player)));
    }
}
