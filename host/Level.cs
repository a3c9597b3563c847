using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.UI;
using static Host.Make;

namespace Host
{
    /// <summary>The Level scene and the prefabs it uses. Positions are in the README's map.</summary>
    public static class Level
    {
        static GameObject warrior, shooter, magician, minion, boss, heal, damagePotion, effect, blastAmmo, shieldAmmo, box;
        static GameObject lightBlast, energyShield;

        static AudioClip Sound(string name, float length = 1) => new AudioClip(name, length);

        // ---- prefabs -------------------------------------------------------------------------

        public static void MakePrefabs(SaveManager save)
        {
            var impact = Prefab(Obj("LightBlastImpact"), go => go.AddComponent<DelayedDestroy>());
            lightBlast = Prefab(Obj("LightBlast", null, new Vector3(0, 1, 0)), go =>
            {
                // The collider sits ahead of the blast so it does not start inside the player.
                Box(go, new Vector3(0.4f, 0.4f, 0.4f), new Vector3(0, 0, 0.5f), trigger: true);
                Add<Rigidbody>(go, ("isKinematic", true));
                Add<LightBlast>(go, ("LightBlastImpact", impact));
            });
            energyShield = Prefab(Obj("EnergyShield", null, default, null, "EnergyShield"), go =>
            {
                Box(go, new Vector3(2.4f, 2.4f, 2.4f), new Vector3(0, 1, 0));
                go.AddComponent<EnergyShield>();
            });

            heal = Prefab(Obj("HealPotion"), go => Pickup<HealPotion>(go, ("amount", 30f)));
            damagePotion = Prefab(Obj("DamagePotion"), go => Pickup<DoDamagePotion>(go, ("amount", 20f)));
            effect = Prefab(Obj("EffectPotion"), go => Pickup<EffectPotions>(go));
            blastAmmo = Prefab(Obj("LightBlastAmmo"), go => Pickup<SkillAmmo>(go, ("skillType", SkillAmmo.SkillType.LightBlast)));
            shieldAmmo = Prefab(Obj("EnergyShieldAmmo"), go => Pickup<SkillAmmo>(go, ("skillType", SkillAmmo.SkillType.EnergyShield)));
            var broken = Prefab(Obj("BrokenBox"), go => { });
            box = Prefab(Obj("Box"), go =>
            {
                Box(go, Vector3.one);
                // Configured as the spawner tools do: height of the loot, then the loot and its weight.
                var crate = Add<Box>(go, ("brokenProp", broken));
                crate.SetAttributes(0.5f);
                crate.AddItem(10, heal);
                crate.AddItem(30, blastAmmo);
            });

            var arrow = Prefab(Obj("Arrow"), go =>
            {
                Box(go, new Vector3(0.1f, 0.1f, 0.5f), default, trigger: true);
                Add<Arrow>(go, ("timeToDestroy", 3f), ("speedBullet", 8f));
            });
            var explosion = Prefab(Obj("CharmExplosion"), go => go.AddComponent<DelayedDestroy>());
            var charm = Prefab(Obj("Charm"), go =>
            {
                Box(go, new Vector3(0.3f, 0.3f, 0.3f), default, trigger: true);
                Add<Charm>(go, ("timeToDestroy", 6f), ("speedBullet", 4f), ("PrefabExplosion", explosion));
            });

            warrior = Prefab(Enemy<EnemyWarrior>("Warrior", 100, 10, 1.5f, 6, Attack(("SetSwordCollider", 1), ("PlayEnemySwordSFX", null), ("SetSwordCollider", 0), ("SetFalseAttack", null))),
                go => Sword(go, true));
            shooter = Prefab(Enemy<EnemyShooter>("Shooter", 100, 10, 2, 8, Attack(("InstantiateBulletPrefab", null), ("SetFalseAttack", null))),
                go => Shooting(go, arrow, ("radiusAttack", 6f)));
            magician = Prefab(Enemy<EnemyMagician>("Magician", 100, 15, 1, 8, Attack(("InstantiateBulletPrefab", null), ("SetFalseAttack", null))),
                go =>
                {
                    Shooting(go, charm);
                    var gem = Obj("StaffGem", go.transform, new Vector3(0.4f, 1.5f, 0.3f));
                    var material = new Material("Gem");
                    material.SetColor("_EmissionColor", Color.blue);
                    gem.AddComponent<MeshRenderer>().sharedMaterials = new[] { material };
                    Set(go.GetComponent<EnemyMagician>(), "StaffGem", gem);
                });
            // The boss's minions: warriors whose sword carries SwordEnemy, shooters and magicians.
            minion = Prefab(Enemy<EnemyWarrior>("Minion", 50, 5, 1.2f, 12, Attack(("SetSwordCollider", 1), ("SetSwordCollider", 0), ("SetFalseAttack", null))),
                go => Sword(go, false));
            boss = Prefab(Boss(), go => { });

            save.enemyData = new List<EnemyData>
            {
                new EnemyData { enemyPrefab = warrior },
                new EnemyData { enemyPrefab = shooter },
                new EnemyData { enemyPrefab = magician },
            };
        }

        static GameObject Prefab(GameObject go, System.Action<GameObject> build)
        {
            build(go);
            Engine.MakePrefab(go);
            return go;
        }

        static void Pickup<T>(GameObject go, params (string, object)[] fields) where T : Item
        {
            Box(go, new Vector3(0.6f, 0.6f, 0.6f), default, trigger: true);
            go.AddComponent<Animator>().floatClips["RotationSpeed"] = Clip("Rotate", 1);
            Add<T>(go, fields);
        }

        static AnimationClip Attack(params (string function, object parameter)[] events) =>
            Clip("Attack", 0.8f, events.Select((e, i) => (0.2f + 0.15f * i, e.function, e.parameter)).ToArray());

        /// <summary>An enemy: body capsule on the Enemy layer, agent, animator, ragdoll body,
        /// health bar that faces the camera.</summary>
        static GameObject Enemy<T>(string name, float life, float damage, float timeBetweenAttack, float detection, AnimationClip attack) where T : Enemy
        {
            var go = Obj(name, null, default, name, "Enemy");
            Capsule(go, 0.5f, 2);
            Add<NavMeshAgent>(go, ("speed", 2f));
            var animator = go.AddComponent<Animator>();
            animator.triggerClips["attack"] = attack;
            animator.triggerClips["Hurt"] = Clip("Hurt", 0.3f);
            animator.floatClips["speed"] = Clip("Walk", 0.6f, (0.3f, "PlayEnemyFootstepsSFX", null));
            animator.boolClips["dead"] = Clip("Death", 1);
            Obj("Ragdoll", go.transform, new Vector3(0, 1, 0)).AddComponent<Rigidbody>();
            var canvas = Obj("HealthBar", go.transform, new Vector3(0, 2.4f, 0));
            canvas.AddComponent<CanvasEnemy>();
            var damageBar = Image("DamageBar", canvas.transform);
            var healthBar = Image("Health", canvas.transform);
            Add<T>(go, ("maxLife", life), ("timeToDestroy", 3f), ("idleTime", 2f), ("timeFreezeAttack", 0.5f),
                ("damage", damage), ("timeBetweenAttack", timeBetweenAttack), ("detectionRadius", detection),
                ("patrolRadius", 2f), ("healthBarOverlay", canvas), ("healthBar", healthBar), ("damageBar", damageBar),
                ("speedDamageBar", 0.5f));
            return go;
        }

        static void Sword(GameObject go, bool colliderObject)
        {
            var sword = Obj("Sword", go.transform, new Vector3(0, 1, 1), null, "Enemy");
            var collider = Box(sword, new Vector3(0.2f, 0.2f, 1.2f), default, trigger: true, enabled: false);
            if (colliderObject) sword.AddComponent<ColliderObject>();
            else
            {
                Add<SwordEnemy>(sword, ("damage", 10f));
                go.AddComponent<ColliderObject>();
            }
            Set(go.GetComponent<EnemyWarrior>(), "sword", collider);
            Set(go.GetComponent<EnemyWarrior>(), "distanceAttack", 1.5f);
        }

        static void Shooting(GameObject go, GameObject bullet, params (string, object)[] fields)
        {
            var point = Obj("ShootPoint", go.transform, new Vector3(0, 1.2f, 0.9f));
            var enemy = go.GetComponent<Enemy>();
            Set(enemy, "BulletPrefab", bullet);
            Set(enemy, "pointInstantiate", point.transform);
            foreach (var (f, v) in fields) Set(enemy, f, v);
        }

        static GameObject Boss()
        {
            var go = Obj("Boss", null, default, "Boss", "Enemy");
            var spawning = Capsule(go, 0.8f, 2);
            var main = Capsule(go, 1.2f, 3.5f, enabled: false);
            Add<NavMeshAgent>(go, ("speed", 2.5f));
            var mouth = Obj("Mouth", go.transform, new Vector3(0, 1.5f, 1.6f), "Attack", "Enemy");
            var mouthCollider = Capsule(mouth, 0.5f, 1, trigger: true, enabled: false);
            mouth.AddComponent<ColliderObject>();
            var hands = Obj("Hands", go.transform, new Vector3(0, 0.5f, 1.6f), "Attack", "Enemy");
            var handsCollider = Box(hands, new Vector3(2, 1, 1.2f), default, trigger: true, enabled: false);
            hands.AddComponent<ColliderObject>();
            var foot = Obj("RightFoot", go.transform, new Vector3(0.5f, 0, 0.8f));

            var stomp = Prefab(Obj("Stomp"), s =>
            {
                s.transform.localScale = new Vector3(0.5f, 0.5f, 0.5f);
                Box(s, new Vector3(1, 1, 1), default, trigger: true);
                s.AddComponent<Attack3Boss>();
            });
            var rock = Prefab(Obj("Rock"), r =>
            {
                Box(r, new Vector3(0.5f, 0.5f, 0.5f), default, trigger: true);
                r.AddComponent<ColliderObject>();
            });
            var smoke = Prefab(Obj("Smoke"), s => s.AddComponent<DelayedDestroy>());

            var animator = go.AddComponent<Animator>();
            animator.entryClip = Clip("Spawn", 2, (0, "PlaySFX", "BossRoar"), (2, "StartMoving", null));
            animator.triggerClips["attack1"] = Clip("Attack1", 1, (0.3f, "SetColliderMouth", 1), (0.6f, "SetColliderMouth", 0), (1, "StartMoving", null));
            animator.triggerClips["attack2"] = Clip("Attack2", 1, (0.3f, "SetColliderRightHand", 1), (0.6f, "SetColliderRightHand", 0), (1, "StartMoving", null));
            animator.triggerClips["attack3"] = Clip("Attack3", 1, (0.5f, "SpawnAttack3", null), (1, "StartMoving", null));
            animator.triggerClips["attack4"] = Clip("Attack4", 1, (0.5f, "SpawnRocks", null), (1, "StartMoving", null));
            animator.triggerClips["attack5"] = Clip("Attack5", 1.2f, (0.1f, "DestroyMinions", null), (0.5f, "SpawnMinions", null), (1.2f, "StartMoving", null));
            animator.triggerClips["dead"] = Clip("Death", 2, (0.5f, "DestroyMinions", null));
            animator.floatClips["speed"] = Clip("BossWalk", 0.8f, (0.4f, "PlayFootstepsSFX", null));

            var bars = Obj("BossHealthBar", go.transform, new Vector3(0, 4, 0));
            var damageBar = Image("BossDamageBar", bars.transform);
            var healthBar = Image("BossHealth", bars.transform);
            var enemyBoss = Add<EnemyBoss>(go, ("distanceRespawn", 3f), ("BoxPrefab", box), ("AttackStomp", stomp), ("RightFoot", foot),
                ("RockPrefab", rock), ("SmokeParticles", smoke), ("MinionsPrefabs", new List<GameObject> { minion, shooter, magician }),
                ("colliderSpawning", spawning), ("mainCollider", main), ("colliderMouth", mouthCollider), ("colliderSmashHands", handsCollider),
                ("healthBar", healthBar), ("damageBar", damageBar));
            int[] weights = { 40, 35, 25, 30, 30 };
            float[] radii = { 2.5f, 2.5f, 4, 8, 8 };
            UnityEngine.Events.UnityAction[] attacks = { enemyBoss.Attack1, enemyBoss.Attack2, enemyBoss.Attack3, enemyBoss.Attack4, enemyBoss.Attack5 };
            for (int i = 0; i < 5; i++)
            {
                var attack = new Attacks { percentage = weights[i], radiusAttack = radii[i], ActionAttack = new UnityEngine.Events.UnityEvent() };
                attack.ActionAttack.AddListener(attacks[i]);
                enemyBoss.attacksEvent.Add(attack);
            }
            return go;
        }

        // ---- the scene -----------------------------------------------------------------------

        static GameObject Place(GameObject prefab, string name, Vector3 position)
        {
            var go = Object.Instantiate(prefab, position, prefab.transform.rotation);
            go.name = name;
            return go;
        }

        public static void Build()
        {
            var gm = Scenes.Manager();
            AudioManager();
            var camera = Obj("Main Camera", null, new Vector3(0, 10, -8), "MainCamera");
            camera.AddComponent<Camera>();
            Add<CameraMovement>(camera, ("cameraOffset", new Vector3(0, 10, -8)));
            Player(gm);

            Place(heal, "HealPotion", new Vector3(4, 0.5f, 0));
            Place(damagePotion, "DamagePotion", new Vector3(7, 0.5f, 0));
            Place(effect, "EffectPotion", new Vector3(10, 0.5f, 0));
            Place(blastAmmo, "LightBlastAmmo", new Vector3(13, 0.5f, 0));
            Place(shieldAmmo, "EnergyShieldAmmo", new Vector3(16, 0.5f, 0));
            Place(box, "Box", new Vector3(20, 0.5f, 0));

            var door = Obj("Door", null, new Vector3(-5, 0, 3));
            Box(door, new Vector3(2, 3, 0.3f), new Vector3(0, 1.5f, 0));
            Legacy(door, "DoorOpen");
            Audio(door, "DoorOpen");
            door.AddComponent<Door>().identifier = "door-1";
            var doorSwitch = Obj("DoorSwitch", null, new Vector3(-5, 0, 0));
            Box(doorSwitch, new Vector3(1, 0.2f, 1), new Vector3(0, 0.1f, 0), trigger: true);
            Legacy(doorSwitch, "DoorSwitch").AddClip(new AnimationClip("DoorSwitchReverse", 1), "DoorSwitchReverse");
            Audio(doorSwitch, "DoorSwitch");
            doorSwitch.AddComponent<DoorSwitch>().doors.Add(door);
            var lava = Obj("Lava", null, new Vector3(-12, 0, 0));
            Box(lava, new Vector3(3, 0.2f, 3));
            lava.AddComponent<Lava>();

            Place(warrior, "Warrior", new Vector3(0, 0, 14)).GetComponent<Enemy>().identifier = "warrior-1";
            Place(shooter, "Shooter", new Vector3(14, 0, 14)).GetComponent<Enemy>().identifier = "shooter-1";
            Place(magician, "Magician", new Vector3(-14, 0, 14)).GetComponent<Enemy>().identifier = "magician-1";

            var spawner = Obj("Spawner", null, new Vector3(0, 0, -12));
            Box(spawner, new Vector3(4, 2, 4), new Vector3(0, 1, 0), trigger: true);
            spawner.AddComponent<Spawner>().setAttributes("spawner-1", 20, 6, 3, 2, 3);
            spawner.GetComponent<Spawner>().AddEnemy(warrior);

            var spike = Obj("Spike", null, new Vector3(0, 0, -34));
            Legacy(spike, "SpikeRise");
            Audio(spike, "Spike");
            var stage = Obj("FinalStage", null, new Vector3(0, 0, -30));
            Box(stage, new Vector3(4, 2, 4), new Vector3(0, 1, 0), trigger: true);
            Add<FinalStage>(stage, ("enemyBoss", boss), ("spike", spike));
        }

        static void AudioManager()
        {
            Sound[] List(params string[] names) => names.Select(n => new Sound { name = n, clip = Sound(n) }).ToArray();
            var sounds = List("Dash", "LightBlast", "EnergyShield", "EnergyShieldEnd", "Hit", "Stun", "GameOver", "Victory",
                "Potion", "SkillAmmo", "LightBlastImpact", "EnemyDeath", "BossHit", "BossRoar");
            sounds = sounds.Concat(new[] { "LevelTheme", "BossTheme" }.Select(n => new Sound { name = n, clip = Sound(n, 120), loop = true })).ToArray();
            var go = Obj("AudioManager");
            Add<AudioManager>(go, ("sounds", sounds), ("footstepSounds", List("Footstep1", "Footstep2")),
                ("enemyfootstepSounds", List("EnemyFootstep1", "EnemyFootstep2")), ("enemyHitsSounds", List("EnemyHit1", "EnemyHit2")),
                ("enemySwordSounds", List("EnemySword1", "EnemySword2")), ("woodImpactSounds", List("WoodImpact1", "WoodImpact2")),
                ("bossfootstepSounds", List("BossFootstep1", "BossFootstep2")));
        }

        static void Player(GameManager gm)
        {
            var player = Obj("Player", null, Vector3.zero, "Player", "Player");
            Capsule(player, 0.5f, 2);
            player.AddComponent<Rigidbody>();
            var animator = player.AddComponent<Animator>();
            var run = Clip("Run", 0.6f, (0.3f, "PlayFootstepsSFX", null));
            animator.floatClips["MoveForward"] = run;
            animator.floatClips["MoveRight"] = run;
            animator.triggerClips["Attack"] = Clip("Attack", 0.25f, (0.05f, "EnableHitBox", 0), (0.2f, "DisableHitBox", 0));
            foreach (var t in new[] { "Dash", "Hurt", "Skill1", "Skill2" }) animator.triggerClips[t] = Clip(t, 0.3f);
            foreach (var b in new[] { "Sleep", "Stun", "Death", "Victory" }) animator.boolClips[b] = Clip(b, 1);
            var hitBoxes = new Collider[2];
            for (int i = 0; i < 2; i++)
            {
                var hit = Obj(i == 0 ? "HitBoxRight" : "HitBoxLeft", player.transform, new Vector3(i == 0 ? 0.2f : -0.2f, 1, 0.9f), "Attack");
                hitBoxes[i] = Box(hit, new Vector3(0.6f, 0.6f, 0.8f), default, trigger: true, enabled: false);
                hit.AddComponent<HitBox>();
            }
            var trail = Inactive(Obj("DashTrail", player.transform));

            var hud = Obj("HUD");
            var h = hud.transform;
            var pause = Obj("PauseMenu", h);
            var character = Add<Character>(player, ("hitBoxes", hitBoxes), ("dashTrail", trail), ("skill1", lightBlast), ("skill2", energyShield),
                ("healthBar", Image("HealthBar", h)), ("damageBar", Image("DamageBar", h)), ("dashBar", Image("DashBar", h, 0)),
                ("dashCountText", Text("DashCount", h)), ("skill1Bar", Image("Skill1Bar", h, 0)), ("skill1AmmoText", Text("Skill1Ammo", h)),
                ("skill2Bar", Image("Skill2Bar", h, 0)), ("skill2AmmoText", Text("Skill2Ammo", h)),
                ("damageOverlay", Legacy(Obj("DamageOverlay", h), "DamageOverlay")), ("healOverlay", Legacy(Obj("HealOverlay", h), "HealOverlay")));
            foreach (var (overlay, bar, text) in new[] { ("Buff1Overlay", "buff1Bar", "buff1TimeText"), ("Buff2Overlay", "buff2Bar", "buff2TimeText"),
                ("Debuff1Overlay", "debuff1Bar", "debuff1TimeText"), ("Debuff2Overlay", "debuff2Bar", "debuff2TimeText"), ("stunOverlay", "stunBar", "stunTimeText") })
            {
                var name = char.ToUpper(overlay[0]) + overlay.Substring(1);
                var go = Obj(name, h);
                Set(character, overlay, go);
                Set(character, bar, Image(name.Replace("Overlay", "Bar"), go.transform, 0));
                Set(character, text, Text(name.Replace("Overlay", "Time"), go.transform));
                Inactive(go);
            }

            var save = Button("Save", pause.transform, gm.SaveGame, character.ShowSaveNotification);
            var options = Scenes.Options(h, gm, out var volume, out var resolution);
            Button("Continue", pause.transform, character.UnPauseGame);
            Button("Options", pause.transform, () => options.SetActive(true), () => gm.RefreshVolumeMusic(volume), () => gm.RefreshResolutions(resolution));
            Button("MainMenu", pause.transform, gm.UnPause, () => gm.LoadScene("MainMenu"));
            var gameover = Obj("GameOverPanel", h);
            gameover.AddComponent<Image>();
            var gameoverMenu = Obj("GameOverMenu", h);
            Button("Retry", gameoverMenu.transform, gm.UnPause, () => gm.LoadScene("Loading"));
            Button("MainMenu", gameoverMenu.transform, gm.UnPause, () => gm.LoadScene("MainMenu"));
            var notification = Text("SaveNotification", h, "Game saved").gameObject;
            Set(character, "pauseMenu", Inactive(pause));
            Set(character, "optionsPanel", options);
            Set(character, "gameoverPanel", Inactive(gameover));
            Set(character, "gameoverMenu", Inactive(gameoverMenu));
            Set(character, "saveNotification", Inactive(notification));
            Set(character, "saveButton", save);
        }
    }
}
