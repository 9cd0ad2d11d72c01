/*
 * Unit tests for many small effect, timing and utility components. Each component is put on a bare
 * GameObject, wired by hand and driven by advancing Host time. EffectsTest supplies the helpers:
 * On creates an object with a component, Add attaches to an existing object, and Built wires
 * fields inside Host.Build. Creep and Spawn make a creep prefab and spawn copies on a new
 * two-waypoint path. Delays are checked on both sides, for example at 0.9 s and again 0.2 s later
 * around a 1-second setting.
 */
using System.Linq;
using UnityEngine;
using Xunit;
using static Xunit.Assert;

/// <summary>Scene pieces for the effect tests: objects as a scene holds them.</summary>
public abstract class EffectsTest : GameTest
{
    /// <summary>
    /// Each call creates a new GameObject, named "Go" unless a name is given.
    /// </summary>
    protected static T On<T>(string name = "Go") where T : Component { return new GameObject(name).AddComponent<T>(); }
    protected static T Add<T>(Component c) where T : Component { return c.gameObject.AddComponent<T>(); }
    protected static Vector3 V(float x, float y, float z) { return new Vector3(x, y, z); }
    protected static void Run(float s) { Host.Run(s); }
    protected static void Step() { Host.Step(Host.FrameTime); }
    /// <summary>
    /// Each clip is registered under its own name, so Play, IsPlaying and the indexer can look it
    /// up by that name.
    /// </summary>
    protected static void Clips(Animation a, params AnimationClip[] clips) { foreach (AnimationClip c in clips) a.AddClip(c, c.name); }
    protected static AnimationClip Clip(string name) { return Scenes.Clip(name, 1); }
    /// <summary>A creep prefab: the toolkit spawns copies of it.</summary>
    protected static UnitCreep Creep(string name = "Creep") { return Host.Prefab(name).AddComponent<UnitCreep>(); }
    /// <summary>
    /// Every call builds a new Path, so spawned creeps start at waypoint A at the origin and head
    /// toward B along +x.
    /// </summary>
    protected static UnitCreep Spawn(UnitCreep prefab) { return SpawnManager.SpawnUnit(prefab.gameObject, Path(), -1, -1, -1); }
    /// <summary>
    /// Returns null when no source plays the clip. SingleOrDefault throws if more than one does.
    /// </summary>
    protected static AudioSource Playing(AudioClip c) { return Object.FindObjectsOfType(typeof(AudioSource)).Cast<AudioSource>().SingleOrDefault(a => a.clip == c && a.isPlaying); }
    /// <summary>A component wired before its Awake and OnEnable, as in a loaded scene.</summary>
    protected static T Built<T>(System.Action<T> wire) where T : Component { T c = null; Host.Build(() => wire(c = On<T>())); return c; }
    protected static int Count<T>() { return Object.FindObjectsOfType(typeof(T)).Length; }

    /// <summary>Two waypoints, 100 units along x.</summary>
    protected static PathTD Path()
    {
        // Waypoint A stays at the origin, so the path runs 100 units along +x.
        var p = On<PathTD>("Path");
        p.waypoints = new[] { new GameObject("A").transform, new GameObject("B").transform };
        p.waypoints[1].position = V(100, 0, 0);
        return p;
    }
}

public class TimingAndEnablingTests : EffectsTest
{
    [Fact] public void DelayDestroy()
    {
        var d = On<TWEAK_DelayDestroy>(); d.fDuration = 1;
        // Unity's bool conversion makes a destroyed object read as false. The object must still
        // exist at 0.9 s and be gone by 1.1 s.
        Run(0.9f); True(d.gameObject);
        Run(0.2f); False(d.gameObject);
    }

    [Fact] public void DelayEnable()
    {
        // With fDelay 1, the test expects the component's own object to become inactive between
        // 0.9 and 1.1 s.
        GameObject go = Built<TWEAK_DelayEnable>(d => d.fDelay = 1).gameObject;
        Run(0.9f); True(go.activeSelf);
        Run(0.2f); False(go.activeSelf);
    }

    [Fact] public void DelayEnableGos()
    {
        var t = new GameObject("T"); t.SetActive(false);
        // The target starts inactive, and bEnable true is expected to switch it on once the delay
        // passes.
        Built<TWEAK_DelayEnableGos>(d => { d.tgos = new[] { t }; d.bEnable = true; d.fDelay = 1; });
        Run(0.9f); False(t.activeSelf);
        Run(0.2f); True(t.activeSelf);
    }

    [Fact] public void DisableOnFirstGameOnce()
    {
        // The second instance is created after a frame has run. Only the first is expected to
        // deactivate.
        var first = On<TWEAK_DisableOnFirstGame>(); Step();
        var later = On<TWEAK_DisableOnFirstGame>(); Step();
        False(first.gameObject.activeSelf); True(later.gameObject.activeSelf);
    }

    [Fact] public void FpsCounterSwitchesOff() { var c = On<TWEAK_FPS_Counter>(); Step(); False(c.gameObject.activeSelf); }

    /// <summary>
    /// The object is expected to be inactive immediately, without stepping a frame.
    /// </summary>
    [Fact] public void MobileDisablerHidesOnEnable() { False(On<TWEAK_MobileDisabler>().gameObject.activeSelf); }

    [Fact] public void GameObjectEnablerer()
    {
        var e = On<TWEAK_GameObjectEnablerer>(); e.go = new GameObject("T");
        e.DisableObject(); False(e.go.activeSelf);
        e.EnableObject(); True(e.go.activeSelf);
    }

    [Fact] public void AbilityEnablerer()
    {
        Host.Build(() =>
        {
            // Fire starts disabled and Ice enabled. Both are in the enable list and Ice is also in
            // the disable list, so the active list must end as Fire alone.
            On<AbilityManager>().abilityList.AddRange(new[] { new Ability { name = "Fire", enabled = false }, new Ability { name = "Ice" } });
            var e = On<TWEAK_AbilityEnablerer>();
            e.tsAbilitesToEnable = new[] { "Fire", "Ice" }; e.tsAbilitesToDisable = new[] { "Ice" };
        });
        Equal(new[] { "Fire" }, AbilityManager.GetActiveAbilityList().Select(a => a.name));
    }

    [Fact] public void TextureTestKeptOnLoad()
    {
        // Loading the empty "Map" scene destroys the plain object but keeps the object carrying
        // the texture test component.
        Host.RegisterScene("Map", () => { });
        var t = On<LANROREX_TextureTest>(); var other = new GameObject("O");
        Application.LoadLevel("Map"); Step();
        True(t); False(other);
    }
}

public class TransformTests : EffectsTest
{
    [Fact] public void LookAtFollowsCameraSideways()
    {
        // The looker stays at the origin while the camera moves to (10, 0, 10). atan2(10, 10)
        // gives the expected yaw of 45 degrees.
        var l = On<TWEAK_LookAt>(); (l.trsfCam = new GameObject("Cam").transform).position = V(0, 0, 10); Step();
        l.trsfCam.position = V(10, 0, 10); Step();
        Equal(45, l.transform.eulerAngles.y, 1);
    }

    [Fact] public void KeepRotation()
    {
        // After the parent turns 90 degrees about y, the child's forward must still be world
        // forward.
        var k = On<TWEAK_KeepROtation>(); k.transform.parent = new GameObject("P").transform; Step();
        k.transform.parent.Rotate(0, 90, 0); Step();
        Equal(Vector3.forward, k.transform.forward);
    }

    [Fact] public void KeepOnFloorFollowsWhileSeen()
    {
        // The camera makes the object visible. The target moves by (2, 3, 2), and the object goes
        // from (1, 0, 10) to (3, 0, 12): x and z follow the target while y stays on the floor.
        On<Camera>();
        var k = On<TWEAK_KeepOnFloorNoRotation>(); Add<MeshRenderer>(k);
        (k.trsfCur = k.transform).position = V(1, 0, 10);
        (k.trsfTarget = new GameObject("U").transform).position = V(0, 2, 10); Step();
        k.trsfTarget.position = V(2, 5, 12); Step();
        Equal(V(3, 0, 12), k.transform.position);
    }

    [Fact] public void Rotate()
    {
        // 90 degrees per second for one second gives a yaw of 90.
        var r = On<TWEAK_Rotate>(); r.vSpeed = V(0, 90, 0); Run(1);
        Equal(90, r.transform.eulerAngles.y, 1);
    }

    /// <summary>
    /// With default settings, one second of spinning is expected to give a yaw of 175.
    /// </summary>
    [Fact] public void RotateTDSpins() { var r = On<RotateTD>(); Run(1); Equal(175, r.transform.eulerAngles.y, 1); }

    [Fact] public void ScalerCurve()
    {
        var s = On<TWEAK_ScalerCurve>(); s.acCurve = new AnimationCurve(new Keyframe(0, 0), new Keyframe(1, 1));
        // At half a second the x and y scales are expected to have grown by 0.5, from 1 to 1.5,
        // while z keeps 2.
        s.transform.localScale = V(1, 1, 2); Run(0.5f);
        Equal(V(1.5f, 1.5f, 2), s.transform.localScale);
    }

    [Fact] public void ShadowFollowsOnTheGround()
    {
        var unit = new GameObject("U").transform; unit.position = Vector3.up;
        // The shadow starts one unit right of the unit. When the unit moves to (5, 3, 5), the
        // shadow keeps that x offset and drops y to 0, giving (6, 0, 5).
        var s = Built<AI_Shadow>(x => { x.trsfTarget = unit; x.transform.position = Vector3.right; });
        Step(); Equal(Vector3.right, s.transform.position);
        unit.position = V(5, 3, 5); Step();
        Equal(V(6, 0, 5), s.transform.position);
    }
}

public class MaterialTests : EffectsTest
{
    [Fact] public void AnimatedTextureCyclesFrames()
    {
        var a = On<TWEAK_AnimatedTexture>(); Add<MeshRenderer>(a);
        // At 4 fps a frame lasts 0.25 s. At 0.3 s frame 1 shows; at 0.55 s, 0.55 × 4 = 2.2, which
        // wraps round two frames back to frame 0.
        a.fps = 4; a.frames = new[] { new Texture2D(), new Texture2D() };
        Step(); Same(a.frames[0], a.renderer.material.mainTexture);
        Run(0.3f); Same(a.frames[1], a.renderer.material.mainTexture);
        Run(0.25f); Same(a.frames[0], a.renderer.material.mainTexture);
    }

    [Fact] public void ChangeRenderQueueOnACopy()
    {
        var r = On<MeshRenderer>(); var shared = r.sharedMaterial = new Material();
        Add<TWEAK_CHangeRenderQueue>(r); Step();
        // The renderer ends with a queue of 3000 while the original shared material keeps 2000, so
        // the change lands on a separate material.
        Equal(3000, r.sharedMaterial.renderQueue); Equal(2000, shared.renderQueue);
    }

    [Fact] public void MatColWord()
    {
        // The static colWorld is set before the component's first frame reads it.
        LANROREX_StaticUtils.colWorld = Color.red;
        var m = On<TWEAK_MatColWord>(); m.mat = new Material(); Step();
        Equal(Color.red, m.mat.color);
    }

    [Fact] public void ScrollersMoveOnlyWhileSeen()
    {
        var cam = On<Camera>();
        var uv = On<TWEAK_UVScroll>(); var line = On<TWEAK_UVLineScroll>(); var lava = On<TWEAK_TextureOffset>();
        uv.msRdr = Add<MeshRenderer>(uv); line.msRdr = Add<LineRenderer>(line); lava.msRdr = Add<MeshRenderer>(lava);
        // All three scroll 1 unit per second along x. The lava component is read on _BumpMap, the
        // others on _MainTex.
        uv.vTextureOffSet = line.vTextureOffSet = lava.vTextureOffSet = new Vector2(1, 0);
        foreach (var s in new MonoBehaviour[] { uv, line, lava }) s.transform.position = V(0, 0, 10);
        System.Func<float[]> x = () => new[] { uv.msRdr.material.GetTextureOffset("_MainTex").x,
            line.msRdr.material.GetTextureOffset("_MainTex").x, lava.msRdr.material.GetTextureOffset("_BumpMap").x };
        Run(1); All(x(), v => Equal(1, v, 1));
        // Turning the camera 180 degrees puts the objects behind it. Their offsets must then hold
        // still for a second.
        cam.transform.Rotate(0, 180, 0); Step();
        float[] seen = x(); Run(1); Equal(seen, x());
    }

    [Fact] public void MeshDisabler()
    {
        var d = On<TWEAK_MeshDisabler>();
        d.tSkinnedMeshRenderers = new[] { Add<SkinnedMeshRenderer>(d) }; d.tMeshRenderers = new[] { On<MeshRenderer>() };
        d.DisableMesh(); False(d.tSkinnedMeshRenderers[0].enabled || d.tMeshRenderers[0].enabled);
        d.EnableMesh(); True(d.tSkinnedMeshRenderers[0].enabled && d.tMeshRenderers[0].enabled);
    }

    [Fact] public void TrailEnablererClearsThenRestores()
    {
        // The trail starts disabled with a time of 2. EnableTrail switches it on with a time of
        // -1, and the next frame restores 2.
        var e = Built<TWEAK_TrailEnablerer>(x => { x.tr = Add<TrailRenderer>(x); x.tr.time = 2; x.tr.enabled = false; });
        e.EnableTrail(); True(e.tr.enabled && e.tr.time == -1);
        Step(); Equal(2, e.tr.time);
        e.DisableTrail(); False(e.tr.enabled);
    }

    [Fact] public void ResetTrailRendererRestoresTime()
    {
        var r = Built<TWEAK_ResetTrailRenderer>(x => { x.trail = Add<TrailRenderer>(x); x.fTime = 2; });
        // The time is 0 right after the build and becomes fTime only after one frame.
        Equal(0, r.trail.time); Step(); Equal(2, r.trail.time);
    }

    [Fact] public void WhiteSphereFadesOut()
    {
        var s = On<AI_WhiteSphere>(); s.rdr = On<MeshRenderer>();
        System.Func<float> alpha = () => s.rdr.material.GetVector("_echoRGBA").w;
        // The alpha is read from the w component of _echoRGBA on the renderer's material.
        s.SetDirectValue(0.3f); Equal(0.3f, alpha());
        s.LaunchInterpolation(1, 0, -0.5f, true);
        // The alpha must reach about 0.5 after 1 s, then 0 by 2.1 s, when the object also
        // deactivates.
        Run(1); Equal(0.5f, alpha(), 2);
        Run(1.1f); Equal(0, alpha()); False(s.gameObject.activeSelf);
    }
}

public class ParticleAndPoolingTests : EffectsTest
{
    [Fact] public void ParticleEnableOnAnimationEvent()
    {
        var p = On<TWEAK_ParticleENable>(); p.ps = Add<ParticleSystem>(p);
        // The "Shoot" clip carries an ActivateParticle event, and the particle must be playing
        // once 0.6 s of the clip have run.
        var a = Add<Animation>(p); Clips(a, Scenes.Clip("Shoot", 0.5f, "ActivateParticle"));
        a.Play("Shoot"); Run(0.6f); True(p.ps.isPlaying);
    }

    [Fact] public void ParticleOnCollideEmitsAtTheCreep()
    {
        var p = Built<TWEAK_ParticleOnCollide>(x =>
        {
            Add<SphereCollider>(x).isTrigger = true; x.iNbParticle = 5;
            x.trsfParticle = (x.psParticle = Host.Child(x.gameObject, "Fx").AddComponent<ParticleSystem>()).transform;
        });
        // The creep collider overlaps the trigger at (0.5, 0, 0). Its target point sits one unit
        // above it, so the effect must move to (0.5, 1, 0) and emit iNbParticle = 5.
        var creep = On<UnitCreep>(); Add<SphereCollider>(creep); creep.transform.position = Vector3.right / 2;
        (creep.targetPoint = Host.Child(creep.gameObject, "Chest").transform).localPosition = Vector3.up; Step();
        Equal(5, p.psParticle.particleCount); Equal(V(0.5f, 1, 0), p.trsfParticle.position);
        // Deactivating and reactivating the object must clear the emitted particles.
        p.gameObject.SetActive(false); p.gameObject.SetActive(true);
        Equal(0, p.psParticle.particleCount);
    }

    [Fact] public void ParticleRandomEnableReplaysNearby()
    {
        var r = On<TWEAK_ParticleRandomEnable>(); r.ps = Add<ParticleSystem>(r);
        // Min and max time of 1 fix the first play at 1 s. The offset must stay on the ground
        // plane within fRandomDist of 2, with a small tolerance.
        r.fMinTime = r.fMaxTime = 1; r.bEnableOffSetPosition = true; r.fRandomDist = 2;
        (r.scrptToEnable = Add<TWEAK_Rotate>(r)).enabled = false; r.fDelayBeforeDactivateScript = 0.5f;
        Run(1.1f); True(r.ps.isPlaying && r.scrptToEnable.enabled);
        Vector3 p = r.transform.position; True(p.y == 0 && p.magnitude > 0 && p.magnitude < 2.0001f);
        // The enabled script is switched off fDelayBeforeDactivateScript (0.5 s) later. A second
        // play is expected by 2.2 s.
        Run(0.5f); False(r.scrptToEnable.enabled);
        Run(0.6f); Equal(2, r.ps.playCount);
    }

    [Fact] public void ParticleRandomTimeEnablePlays()
    {
        var ps = On<ParticleSystem>(); Add<TWEAK_ParticleRandomTimeEnable>(ps);
        // The test waits up to 1.1 s for playback to start.
        RunUntil(() => ps.isPlaying, 1.1f);
    }

    [Fact] public void SelfDeactivatorUnspawns()
    {
        GameObject prefab = Host.Prefab("Hit"); prefab.AddComponent<SelfDeactivator>().duration = 1;
        GameObject hit = ObjectPoolManager.Spawn(prefab);
        Run(0.9f); True(hit.activeSelf);
        // After its 1-second duration the object goes inactive, and the next Spawn hands back that
        // same object.
        Run(0.2f); False(hit.activeSelf); Same(hit, ObjectPoolManager.Spawn(prefab));
    }

    [Fact] public void PlayPooledSoundOnReuse()
    {
        GameObject prefab = Host.Prefab("Shot");
        var p = prefab.AddComponent<TWEAK_PlayPooledSound>(); p.shootAudio = new AudioClip(); p.trsfCur = prefab.transform;
        // Pre-creating one pooled copy plays nothing. Spawning it and moving it to (1, 0, 0) plays
        // the clip at that position.
        ObjectPoolManager.New(prefab, 1); Step(); Null(Playing(p.shootAudio));
        ObjectPoolManager.Spawn(prefab).transform.position = Vector3.right; Step();
        Equal(Vector3.right, Playing(p.shootAudio).transform.position);
    }

    [Fact] public void KeepSkinnedMeshParksTheBody()
    {
        GameObject prefab = Host.Prefab("Creep");
        var k = prefab.AddComponent<TWEAK_KeepSkinnedMeshActive>(); k.trsfCurObject = prefab.transform;
        (k.trsfSkinnedObject = Host.Child(prefab, "Body").transform).localPosition = Vector3.up;
        GameObject unit = ObjectPoolManager.Spawn(prefab); Transform body = unit.transform.Find("Body");
        ObjectPoolManager.Unspawn(unit);
        // On unspawn, the body is detached, parked at (0, 1000, 0) and left active.
        True(body.parent == null && body.position == V(0, 1000, 0) && body.gameObject.activeInHierarchy);
        unit.transform.position = Vector3.right; ObjectPoolManager.Spawn(prefab);
        // On respawn, the body is re-parented and placed at the unit position plus its local
        // offset: (1, 0, 0) + (0, 1, 0) = (1, 1, 0).
        Same(unit.transform, body.parent); Equal(V(1, 1, 0), body.position);
    }

    [Fact] public void NguiActivatorShowsAfterPooling()
    {
        On<SpawnManager>().tag = "SpawnManager";
        // A SpawnManager carrying the "SpawnManager" tag exists. The inactive Panel child must be
        // shown within half a second.
        GameObject panel = Host.Child(On<TWEAK_NGUIActivatorAfterPool>().gameObject, "Panel"); panel.SetActive(false);
        RunUntil(() => panel.activeSelf, 0.5f);
    }
}

public class CreepAndTowerTests : EffectsTest
{
    [Fact] public void CreepEnablerWakesAfterDelay()
    {
        UnitCreep prefab = Creep(); prefab.wakeUpDelay = 1;
        Host.Child(prefab.gameObject, "E").AddComponent<TWEAK_CreepEnabler>().creep = prefab;
        UnitCreep creep = Spawn(prefab);
        // The creep must stay at the path start until wakeUpDelay (1 s) has passed, then move
        // along +x.
        Run(0.9f); Equal(Vector3.zero, creep.transform.position);
        Run(0.3f); True(creep.transform.position.x > 0);
    }

    [Fact] public void RegainLifeHealsAWoundedCreep()
    {
        UnitCreep prefab = Creep(); var r = Add<TWEAK_RegainLife>(prefab); r.creep = prefab;
        Clips(r.aniSolver = Add<Animation>(prefab), r.acRegainLifeAnim = Clip("Heal"), r.acRun = Clip("Run"));
        (r.tgoToActivate = new[] { Host.Child(prefab.gameObject, "Aura") })[0].SetActive(false);
        r.tpsParticle = new[] { Add<ParticleSystem>(prefab) };
        // The first heal is fixed at 1 s, and an interval of 100 s leaves room for only one heal
        // in this test.
        r.fDelayBeforeFirstMin = r.fDelayBeforeFirstMax = 1; r.fMinInterval = r.fMaxInterval = 100;
        UnitCreep creep = Spawn(prefab); GameObject aura = creep.transform.Find("Aura").gameObject;
        creep.ApplyDamage(6); Run(1.1f);
        Vector3 at = creep.transform.position;
        True(aura.activeSelf && creep.particleSystem.isPlaying && creep.animation.IsPlaying("Heal"));
        // During the heal the HP must reach 9.4 after 6 damage, and the creep must not move.
        Run(0.5f); Equal(9.4f, creep.GetCurrentHP(), 3); Equal(at, creep.transform.position);
        Run(0.6f); False(aura.activeSelf || creep.particleSystem.isPlaying);
        // After the heal, the aura and particles stop, Run plays again and the creep resumes
        // moving along +x.
        True(creep.animation.IsPlaying("Run") && creep.transform.position.x > at.x);
    }

    [Fact] public void SummonEnemiesUpToTheCap()
    {
        UnitCreep prefab = Creep("Boss"); prefab.summonUnit = Creep("Minion").gameObject; prefab.spawnNumber = 2;
        var s = Add<TWEAK_SummonEnemies>(prefab); s.creep = prefab;
        Clips(s.aniSolver = Add<Animation>(prefab), s.acSummon = Clip("Summon"), s.acRun = Clip("Run"));
        s.tgoToActivate = new GameObject[0]; s.tpsParticle = new ParticleSystem[0];
        (s.tLensFlares = new[] { Add<LensFlare>(prefab) })[0].enabled = false;
        // The first summon comes at 1 s, with 2 creeps per summon and spawnNumber 2.
        s.iNbCreepPerSummon = 2; s.fDelayBeforeFirstMin = s.fDelayBeforeFirstMax = 1; s.fMinInterval = s.fMaxInterval = 2;
        LensFlare flare = Spawn(prefab).GetComponent<LensFlare>();
        Run(1.6f); Equal(3, Count<UnitCreep>()); True(flare.enabled);
        // The UnitCreep count is 3 after the first summon and is still 3 three seconds later, past
        // another 2-second interval. The flare is lit only while summoning.
        Run(3); False(flare.enabled); Equal(3, Count<UnitCreep>());
    }

    [Fact] public void TurretReceiverPlaysWhileFiring()
    {
        var r = Built<TWEAK_TurretEventFiringReceiver>(x => { x.scrptTower = Add<UnitTower>(x); x.trsfCur = x.transform; });
        // built is set so the tower reacts to creeps entering and leaving its range.
        UnitTower tower = r.scrptTower; tower.built = true;
        r.particle = Add<ParticleSystem>(tower); r.acSound = new AudioClip(); r.bLoopingSound = r.bLoopingParticle = true;
        Clips(r.aniAniSolver = Add<Animation>(tower), r.aniClip = Clip("Fire"));
        var creep = On<UnitCreep>(); tower.OnCreepEnter(creep); Step();
        // With both loop flags set, a creep entering starts the particle, a looping sound and the
        // Fire clip. The creep leaving stops the particle and sound.
        True(r.particle.isPlaying && Playing(r.acSound).loop && r.aniAniSolver.IsPlaying("Fire"));
        tower.OnCreepExit(creep); Step();
        False(r.particle.isPlaying); Null(Playing(r.acSound));
        // Disabled and enabled again, it still plays; a loop outlasting a short particle stops with the firing.
        r.enabled = false; r.enabled = true; r.particle.loop = r.bLoopingParticle = false; r.particle.duration = 0.1f;
        tower.OnCreepEnter(creep); Run(1.2f);
        True(!r.particle.isPlaying && Playing(r.acSound).loop);
        tower.OnCreepExit(creep); Step();
        Null(Playing(r.acSound));
    }
}

public class DoorAndMenuTests : EffectsTest
{
    [Fact] public void DoorOpensAndClosesWithItsPathSpawn()
    {
        AI_Door door = null; PathIndicator arrows = null;
        LANROREX_GameStateRecorder.Init(); // as the level's game manager does in Awake; Spawn records the wave
        Host.Build(() =>
        {
            PathTD path = Path(); arrows = Add<PathIndicator>(path);
            On<SpawnManager>().waves = new[] { new Wave { subWaves = new[] { new SubWave { unit = Creep().gameObject, count = 2, path = path } } } };
            door = On<AI_Door>(); Clips(door.aniSolver = Add<Animation>(door), door.acOpen = Clip("Open"));
            (door.scrptSpawnParticle = Add<AI_SpawnParticle>(door)).parSystem = Add<ParticleSystem>(door);
        });
        ParticleSystem dust = door.scrptSpawnParticle.parSystem; AnimationState open = door.aniSolver["Open"];
        // The path arrows must be showing 0.8 s in, before any wave is spawned.
        Run(0.8f); True(arrows.isShown);
        SpawnManager.Spawn(); Step();
        // Spawning hides the arrows, plays Open forward and starts the dust.
        True(!arrows.isShown && open.enabled && open.speed == 1 && dust.isPlaying);
        // By 1.1 s later, Open is playing in reverse at speed -1. Two seconds after that it has
        // stopped and so has the dust.
        Run(1.1f); True(open.enabled && open.speed == -1);
        Run(2); False(open.enabled || dust.isPlaying);
    }

    [Fact] public void CockRoachMenuPlaysClipsInTurn()
    {
        var m = On<AI_CockRoachMenu>(); m.fDelayBeforeStart = 0.5f;
        Clips(m.aniSolver = Add<Animation>(m), m.tAnims = new[] { Clip("Idle"), Clip("Crawl") });
        // The Crawl clip's event at 0.1 s calls CockRoachPlayAnim with "Walk" for the second
        // Animation.
        m.tAnims[1].AddEvent(new AnimationEvent { time = 0.1f, functionName = "CockRoachPlayAnim", stringParameter = "Walk" });
        Clips(m.aniSOlverCockRoach = On<Animation>(), Clip("Walk"));
        // After the 0.5-second start delay, Crawl plays at speed 0.7 with Walk alongside it. Idle
        // must come back within 10 s.
        Run(0.8f); True(m.aniSolver.IsPlaying("Crawl") && m.aniSOlverCockRoach.IsPlaying("Walk"));
        Equal(0.7f, m.aniSolver["Crawl"].speed);
        RunUntil(() => m.aniSolver.IsPlaying("Idle"), 10);
    }

    [Fact] public void TweensEnablerReplaysFromTheStart()
    {
        var go = new GameObject("Panel");
        // The tween moves from zero to one unit right over one second. The object is deactivated
        // before the enabler is added.
        var tween = Scenes.Tween<TweenPosition>(go, Vector3.zero, Vector3.right, 1, null, null); go.SetActive(false);
        go.AddComponent<GUI_TweensEnabler>().tTweenShow = new UITweener[] { tween };
        go.SetActive(true); Run(1.1f); Equal(Vector3.right, go.transform.localPosition);
        // Each reactivation must restart the tween from its start position.
        go.SetActive(false); go.SetActive(true); Equal(Vector3.zero, go.transform.localPosition);
    }

    [Fact] public void GuiCoinsFontSize()
    {
        // After one frame, the label's font size is expected to be 28.
        var g = On<GuiCoins>(); g.lblText = Add<GUIText>(g); Step(); Equal(28, g.lblText.fontSize);
    }

    [Fact] public void RandAnimStartAtRandom()
    {
        var a = On<Animation>(); Clips(a, Clip("Idle"));
        Add<TWEAK_RandAnimStart>(a).sAnimName = "Idle"; Step();
        // The idle clip must start at a normalized time above zero, up to 1.
        InRange(a["Idle"].normalizedTime, 0.0001f, 1);
    }

    [Fact] public void VideoDrivesFogAndLoops()
    {
        var v = On<video>(); Clips(v.ani = Add<Animation>(v), v.ac = Clip("Fly"));
        v.acCurve = new AnimationCurve(new Keyframe(0, 0), new Keyframe(1, 2));
        // The curve rises from 0 to 2 over one second. At 0.5 s the fog end distance must lie
        // between 4 and 5, and Fly must still be playing 1.5 s in.
        v.ani.Play("Fly"); Run(0.5f); InRange(RenderSettings.fogEndDistance, 4, 5);
        Run(1); True(v.ani.IsPlaying("Fly"));
    }
}
