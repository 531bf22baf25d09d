// The start: does Unity's part for one small arena scene. It builds the scene as a scene file would
// (objects asleep, components added, serialized fields set by name, then woken) and plays it frame by
// frame on the engine stand-in, printing what the game's classes do.
using System;
using System.Collections.Generic;
using UnityEngine;

static class Program
{
    /// <summary>
    /// Creates the object inactive and only then parents it, so none of its behaviours wake until
    /// Main activates it after every serialized field is set.
    /// </summary>
    static GameObject Asleep(string name, Transform parent = null)
    {
        GameObject gameObject = new GameObject(name);
        gameObject.SetActive(false);
        gameObject.transform.parent = parent;
        return gameObject;
    }

    /// <summary>
    /// The fields come in name and value pairs: fields[0] names a field and fields[1] is its value,
    /// and so on. An odd count makes fields[i + 1] throw, and Host.SetField throws on an unknown
    /// name.
    /// </summary>
    static T Add<T>(GameObject gameObject, params object[] fields) where T : Component
    {
        T component = gameObject.AddComponent<T>();
        for (int i = 0; i < fields.Length; i += 2) Host.SetField(component, (string)fields[i], fields[i + 1]);
        return component;
    }

    static Targetable Fighter(string name, TeamType team, Vector3 position)
    {
        GameObject fighter = Asleep(name);
        fighter.transform.localPosition = position;
        // The shape is activated before its parent, but it stays inactive in the hierarchy until
        // the fighter root wakes, so its components wake together with the root's.
        GameObject shape = Asleep(name + "Shape", fighter.transform);
        Add<SphereCollider>(shape);
        Targetable targetable = Add<Targetable>(fighter, "m_team", team, "m_shape", Add<TargetableShape>(shape));
        Add<Destroyable>(fighter);
        shape.SetActive(true);
        return targetable;
    }

    /// <summary>
    /// Each clip is 44100 samples at 44100 Hz, so it lasts one second. The prefab stays asleep, and
    /// EffectSet.Trigger activates its copy at the Voice node.
    /// </summary>
    static Effect Reaction(string name, params string[] clips)
    {
        SoundSet sounds = ScriptableObject.CreateInstance<SoundSet>();
        Host.SetField(sounds, "m_clips", Array.ConvertAll(clips, c => AudioClip.Create(c, 44100, 1, 44100, false)));
        GameObject prefab = Asleep(name + "Sound");
        Add<SoundEffectController>(prefab, "m_soundSet", sounds, "m_delayMin", 0.1f, "m_delayMax", 0.3f);
        return new Effect { name = name, attachments = new[] { new Effect.Attachment { attachNode = "Voice", prefab = prefab } } };
    }

    static void Main()
    {
        // The combat object is woken first, so CombatManager.Instance is set before any fighter
        // wakes.
        Add<CombatManager>(Asleep("Combat")).gameObject.SetActive(true);

        Targetable player = Fighter("Player", TeamType.Player, Vector3.zero);
        Add<PlayerController>(player.gameObject);
        // The fighters are (3, 0, 4) apart, which is 5 units.
        Targetable enemy = Fighter("Enemy", TeamType.Enemy, new Vector3(3f, 0f, 4f));
        Add<AIController>(enemy.gameObject);

        GameObject spectator = Asleep("Spectator");
        Animator animator = Add<Animator>(spectator);
        Add<Spectator>(spectator, "m_animator", animator);

        GameObject crowd = Asleep("Crowd");
        // This child is named to match the attachNode "Voice", so FindAttachNode returns it rather
        // than falling back to the crowd's own transform.
        Asleep("Voice", crowd.transform).SetActive(true);
        EffectSet reactions = ScriptableObject.CreateInstance<EffectSet>();
        Host.SetField(reactions, "m_effects", new[] { Reaction("positive_react", "cheer_a", "cheer_b"), Reaction("negative_react", "boo_a", "boo_b") });
        Add<SpectatorCrowdAudio>(crowd, "m_models", new[] { Add<Model>(crowd) }, "m_effectSet", reactions);

        // This wakes each tree in turn, running the Awake calls that were held back while the
        // fields were set.
        foreach (GameObject root in new[] { player.gameObject, enemy.gameObject, spectator, crowd }) root.SetActive(true);

        int taunt = Animator.StringToHash("Taunt"), taunts = 0;
        HashSet<AudioSource> heard = new HashSet<AudioSource>();
        // There are 160 frames of 0.1 s, which is about 16 s of game time. Frame 10 is at 1.0 s
        // and frame 30 at 3.0 s.
        for (int frame = 1; frame <= 160; frame++)
        {
            Host.PlayFrame(0.1f);
            string now = string.Format("[{0,4:0.0}s]", Time.time);
            if (frame == 10)
            {
                Console.WriteLine("{0} the enemy sees the player as {1}, {2:0.0} m away; can attack: {3}, line of sight: {4}",
                    now, enemy.GetRelationship(player), enemy.Distance(player), enemy.CanAttack(player), enemy.LOS(player));
                if (enemy.CanAttack(player))
                {
                    PlayerController.Instance.TakeHit(new Hit(enemy));
                    Console.WriteLine("{0} the enemy hits the player", now);
                }
            }
            if (frame == 30 && player.CanAttack(enemy))
            {
                enemy.Destroyable.Kill(new Hit(player));
                Console.WriteLine("{0} the player kills the enemy; dead: {1}", now, enemy.Destroyable.IsDead);
            }
            // taunts counts the triggers already printed, so every Taunt set since the last frame
            // is printed once, even when several fired in one frame.
            for (; taunts < animator.TriggerCount(taunt); taunts++)
                Console.WriteLine("{0} the spectator taunts", now);
            // heard reports each source once, on the first frame it is seen playing. Sources
            // spawned under Voice are found because they are children of the crowd.
            foreach (AudioSource source in crowd.GetComponentsInChildren<AudioSource>())
                if (source.isPlaying && heard.Add(source))
                    Console.WriteLine("{0} the crowd plays {1} at volume {2:0.00}", now, source.clip.name, source.volume);
        }
        // Deactivating everything runs OnDisable before the objects are destroyed, and the clock
        // goes back to zero.
        Host.ClearScene();
    }
}
