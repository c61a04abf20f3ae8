using PathologicalGames;
using UnityEngine;

public static partial class Boot
{
    /// <summary>
    /// The pool plug-in's samples, each in a scene of its own that no scene of the game opens: "PoolShapes" makes and
    /// destroys a "Shapes" pool in a loop with its created-pool callback; "PoolAudio" spawns sounds and music from an
    /// "Audio" pool; "PoolParticles" and "PoolParticleWait" spawn from a "Particles" pool an effect whose systems carry
    /// the particle attractors toward its "Target".
    /// </summary>
    static partial void RegisterExamples()
    {
        Player.Scenes["PoolShapes"] = () =>
        {
            Obj<OnCreatedDelegateExample>("OnCreatedDelegateExample");
            Obj<DeleteAndCreateInSameFrame>("DeleteAndCreateInSameFrame").poolPrefab =
                Player.Asset("Examples/Shapes", () => Obj<SpawnPool>("Shapes").gameObject).GetComponent<SpawnPool>();
        };
        Player.Scenes["PoolAudio"] = () =>
        {
            ReallySimpleAudioSpawner audio = Obj<SpawnPool>("Audio").gameObject.AddComponent<ReallySimpleAudioSpawner>();
            audio.prefab = PoolSound("Sound", false);
            audio.musicPrefab = PoolSound("Music", true);
        };
        Player.Scenes["PoolParticles"] = () =>
        {
            ReallySimpleParticleSpawner spawner = ParticlesPool().AddComponent<ReallySimpleParticleSpawner>();
            spawner.poolName = "Particles";
            spawner.prefab = Sparks();
        };
        Player.Scenes["PoolParticleWait"] = () =>
        {
            ParticleWaitTest wait = ParticlesPool().AddComponent<ParticleWaitTest>();
            wait.particlesPoolName = "Particles";
            wait.particleSystemPrefab = Sparks();
        };
    }

    static GameObject ParticlesPool()
    {
        GameObject particles = Obj<SpawnPool>("Particles").gameObject;
        particles.transform.position = new Vector3(-1, 0, 0);
        return particles;
    }

    static ParticleSystem Sparks() => Player.Asset("Examples/Sparks", () =>
    {
        ParticleSystem root = PoolEffect("Sparks", null);
        root.gameObject.AddComponent<OnSpawnedExample>();
        root.transform.position = new Vector3(1, -1, 0);
        Transform target = Obj("Target", root.gameObject).transform;
        target.localPosition = new Vector3(2, 2, 0);
        root.gameObject.AddComponent<particleAttractorLinear>().target = target;
        PoolEffect("Move", root).gameObject.AddComponent<particleAttractorMove>().target = target;
        PoolEffect("Spherical", root).gameObject.AddComponent<particleAttractorSpherical>().target = target;
        PoolEffect("Self", root).gameObject.AddComponent<particleAttractorSelf>();
        return root.gameObject;
    }).GetComponent<ParticleSystem>();

    static AudioSource PoolSound(string name, bool loop) => Player.Asset("Examples/" + name, () =>
    {
        AudioSource a = Obj<AudioSource>(name);
        a.clip = new AudioClip { name = name };
        a.loop = loop;
        a.gameObject.AddComponent<OnSpawnedExample>();
        return a.gameObject;
    }).GetComponent<AudioSource>();

    /// <summary>A particle effect living 2 s; a child one plays with its parent's object.</summary>
    static ParticleSystem PoolEffect(string name, ParticleSystem parent)
    {
        ParticleSystem p = Obj<ParticleSystem>(name, parent?.gameObject);
        p.duration = p.lifetime = 2;
        p.playOnAwake = parent != null;
        return p;
    }
}
