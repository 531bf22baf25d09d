using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

// The engine stand-in is one static world.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts on an empty scene and builds it as a scene file does: objects asleep, components
/// added, serialized fields set by name, then the root woken.
/// </summary>
public abstract class SceneTest
{
    protected SceneTest() { Host.ClearScene(); }

    /// <summary>A root object is put to sleep; a child sleeps with its root.</summary>
    protected static GameObject Asleep(string name, Transform parent = null)
    {
        GameObject gameObject = new GameObject(name);
        gameObject.transform.parent = parent;
        if (parent == null) gameObject.SetActive(false);
        return gameObject;
    }

    protected static T Set<T>(T target, params object[] fields)
    {
        for (int i = 0; i < fields.Length; i += 2) Host.SetField(target, (string)fields[i], fields[i + 1]);
        return target;
    }

    protected static T Add<T>(GameObject gameObject, params object[] fields) where T : Component
    {
        return Set(gameObject.AddComponent<T>(), fields);
    }

    protected static T Asset<T>(params object[] fields) where T : ScriptableObject, new()
    {
        return Set(ScriptableObject.CreateInstance<T>(), fields);
    }

    protected static T Wake<T>(T component) where T : Component
    {
        component.gameObject.SetActive(true);
        return component;
    }

    protected static void Play(float seconds, float frame = 0.1f)
    {
        for (int i = 0; i < Math.Round(seconds / frame); i++) Host.PlayFrame(frame);
    }

    protected static Effect Effect(string name, GameObject prefab)
    {
        return new Effect { name = name, attachments = new[] { new Effect.Attachment { prefab = prefab } } };
    }

    protected static EffectSet Effects(params Effect[] effects)
    {
        EffectSet set = Asset<EffectSet>("m_effects", effects);
        set.Init();
        return set;
    }

    /// <summary>A model whose renderer group "skin" is one renderer with one material.</summary>
    protected static Model Skin(out Material material)
    {
        GameObject body = Asleep("body");
        Renderer renderer = Add<MeshRenderer>(body, "sharedMaterials", new[] { new Material(new Shader("Lit")) });
        material = renderer.material;
        return Wake(Add<Model>(body, "m_rendererGroups", new[] { new Model.RendererGroup { name = "skin", renderers = new[] { renderer } } }));
    }

    /// <summary>A combatant with a Destroyable and a sphere shape child, woken with its controller.</summary>
    protected static Targetable Fighter<TController>(string name, TeamType team, Vector3 position, params object[] fields) where TController : Controller
    {
        GameObject fighter = Asleep(name);
        fighter.transform.localPosition = position;
        GameObject shape = Asleep(name + "Shape", fighter.transform);
        // Authored as a trigger: TargetableShape must make it solid for the casts to hit it.
        Add<SphereCollider>(shape, "isTrigger", true);
        Targetable targetable = Add<Targetable>(fighter, "m_team", team, "m_shape", Add<TargetableShape>(shape));
        Set(targetable, fields);
        Add<Destroyable>(fighter);
        Add<TController>(fighter);
        return Wake(targetable);
    }

    protected static string Children(Transform parent)
    {
        List<string> names = new List<string>();
        for (int i = 0; i < parent.childCount; i++) names.Add(parent.GetChild(i).name);
        return string.Join(" ", names);
    }
}
