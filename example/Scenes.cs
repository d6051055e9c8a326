// The host's part: builds the three scenes that src/ loads by name, from the game's own classes
// with their inspector values. Art is blank (a sprite is a name) and clips are silent.
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public static class Scenes
{
    /// <summary>
    /// Every scene build shares these clips, and Clip finds them by name; in the stub AudioSource,
    /// a source that does not loop stops once it has played for its clip's length, in game seconds.
    /// </summary>
    static readonly AudioClip[] clips = {
        new AudioClip { name = "Shoot", length = 0.3f },
        new AudioClip { name = "Reload", length = 0.5f },
        new AudioClip { name = "Dry", length = 0.2f },
        new AudioClip { name = "Casing", length = 0.4f },
    };

    /// <summary>
    /// Engine.Load calls a builder and then Awakes only the behaviours created during that call, so
    /// any inspector field set in a builder is already in place when Awake runs.
    /// </summary>
    public static void Register()
    {
        Engine.Register("Menu", BuildMenu);
        Engine.Register("Main", BuildMain);
        // Program.Button finds this controller by its object name, so the name must stay
        // "GameOverController".
        Engine.Register("GameOver", () => new GameObject("GameOverController").AddComponent<GameOverController>());
    }

    static void BuildMenu()
    {
        // The theme is made fresh on each build, and the loop test below compares references, so
        // only the theme loops; the sounds come out as MainTheme followed by the four clips.
        var theme = new AudioClip { name = "MainTheme", length = 60 };
        new GameObject("AudioManager").AddComponent<AudioManager>().sounds =
            clips.Prepend(theme).Select(clip => new Sound { name = clip.name, clip = clip, loop = clip == theme }).ToArray();
        new GameObject("ScoreManager").AddComponent<ScoreManager>();
        // Program.Button finds the controller by this object name.
        new GameObject("MenuController").AddComponent<MenuController>();
        var money = new GameObject("Money");
        money.AddComponent<Text>();
        money.AddComponent<DisplayMoneyMenu>();
    }

    static void BuildMain()
    {
        // Prefab takes the bullet out of the live list, so it is never updated or collided itself;
        // BulletMove is added afterwards but still gets copied by Instantiate.
        var bullet = Prefab("Bullet", "Bullet", 0.1f);
        bullet.AddComponent<BulletMove>();
        var heal = Prefab("Heal", "Heal", 0.4f, true);
        // A radius of 0 leaves the blood pool with no collider.
        var blood = Prefab("BloodPool");
        var spill = blood.AddComponent<Spill>();
        // This points at the prefab's own renderer; Instantiate redirects it to the clone's
        // renderer.
        spill.myRenderer = blood.GetComponent<SpriteRenderer>();
        spill.sprites = Sprites("BloodPool", "BloodPool2", "BloodPool3");
        // The enemy has 1 health and one gun at x 0, and the boss has 5 health and two guns at x
        // -0.3 and 0.3.
        var ennemy = Ennemy("Ennemy", 1, bullet, blood, heal, 0);
        var boss = Ennemy("Boss", 5, bullet, blood, heal, -0.3f, 0.3f);

        var controller = new GameObject("GameController").AddComponent<GameController>();
        controller.character1 = Character("Character1", -2, bullet);
        controller.character2 = Character("Character2", 2, bullet);
        controller.randomObjects = new[] { Chance("Bush", 2), Chance("Rock", 1) };
        controller.randomShit = new[] { Chance("Paper", 2), Chance("Can", 1) };
        // One TopLeft object fills both fields, and the same holds for BottomRight on the next
        // line.
        controller.topLeft = controller.shitTopLeft = Thing("TopLeft", -4, 3);
        controller.bottomRight = controller.shitBottomRight = Thing("BottomRight", 4, -3);
        controller.objectQuantity = controller.shitQuantity = 4;
        controller.pointItem = Prefab("Points", "Points", 0.4f, true);
        controller.bossCount = 3;
        controller.bossSpawners = new[] { Thing("BossSpawner", -8, 12), Thing("BossSpawner", 8, -12) };
        foreach (var spawner in controller.bossSpawners) spawner.AddComponent<SpawnBosses>().boss1 = boss;

        // Camera.main looks for the "MainCamera" tag and then a Camera component, so this object
        // needs both.
        controller.mainCamera = Thing("MainCamera", 0, 0);
        controller.mainCamera.tag = "MainCamera";
        controller.mainCamera.AddComponent<Camera>();
        controller.mainCamera.AddComponent<FollowCharacter>();
        // The spawners are live objects that hold the enemy prefab, which is not live.
        Thing("EnnemySpawner", -2, 14).AddComponent<SpawnEnnemies>().ennemy1 = ennemy;
        Thing("EnnemySpawner", 2, -14).AddComponent<SpawnEnnemies>().ennemy1 = ennemy;
        var money = Thing("Money", 0, 0);
        money.AddComponent<Text>();
        money.AddComponent<DisplayMoney>();
    }

    /// <summary>
    /// x and y are local to parent, and a null sprite leaves the object with no SpriteRenderer.
    /// </summary>
    static GameObject Thing(string name, float x, float y, string sprite = null, Transform parent = null)
    {
        var thing = new GameObject(name);
        thing.transform.parent = parent;
        thing.transform.localPosition = new Vector3(x, y, 0);
        if (sprite != null) thing.AddComponent<SpriteRenderer>().sprite = new Sprite { name = sprite };
        return thing;
    }

    /// <summary>
    /// The sprite is named after the object, so every prefab gets a renderer; MakePrefab then takes
    /// it and its children out of the scene.
    /// </summary>
    static GameObject Prefab(string name, string tag = "Untagged", float radius = 0, bool isTrigger = false)
    {
        var prefab = Thing(name, 0, 0, name);
        prefab.tag = tag;
        if (radius > 0) {
            var collider = prefab.AddComponent<Collider2D>();
            collider.radius = radius;
            collider.isTrigger = isTrigger;
        }
        Engine.MakePrefab(prefab);
        return prefab;
    }

    static RandomObject Chance(string prefab, float spawnChance) =>
        new RandomObject { gameObject = Prefab(prefab), spawnChance = spawnChance };

    static Sprite[] Sprites(params string[] names) => names.Select(name => new Sprite { name = name }).ToArray();

    /// <summary>
    /// First throws InvalidOperationException for a name that is not among the four clips.
    /// </summary>
    static AudioClip Clip(string name) => clips.First(clip => clip.name == name);

    // A body with a collider, a hat, and a gun and a bullet spawn point (outside the collider)
    // at each of gunsAt; PlayerController and IAEnnemy name these parts alike.
    static dynamic Shooter<T>(string name, float x, float health, GameObject bullet, params float[] gunsAt) where T : MonoBehaviour, new()
    {
        var body = Thing(name, x, 0, "Body");
        body.AddComponent<Collider2D>().radius = 0.5f;
        dynamic shooter = body.AddComponent<T>();
        shooter.bullet = bullet;
        // For example, gunsAt {-0.3, 0.3} gives spawn points at local (-0.3, 0.8) and (0.3, 0.8).
        shooter.bulletSpawnPoints = gunsAt.Select(gunX => Thing("BulletSpawnPoint", gunX, 0.8f, null, body.transform)).ToArray();
        var guns = gunsAt.Select(gunX => Thing("Gun", gunX, 0.4f, "Gun", body.transform).GetComponent<SpriteRenderer>()).ToArray();
        // The fields are set through dynamic, so a misnamed field fails only at run time; a player
        // gets only the first gun.
        if (typeof(T) == typeof(IAEnnemy)) shooter.guns = guns; else shooter.gun = guns[0];
        shooter.initSprite = guns[0].sprite;
        shooter.sprites = Sprites("GunFire", "GunSmoke");
        shooter.shootSound = Clip("Shoot");
        shooter.reloadSound = Clip("Reload");
        shooter.maxHealthPoints = health;
        shooter.healthHats = Sprites("Hat1", "Hat2", "Hat3", "Hat4");
        // The hat starts on Hat1, the first of healthHats, and the body on Body, the first of
        // deathSprites.
        shooter.hat = Thing("Hat", 0, 0, "Hat1", body.transform).GetComponent<SpriteRenderer>();
        shooter.deathRenderer = body.GetComponent<SpriteRenderer>();
        shooter.deathSprites = Sprites("Body", "Dying", "Dead");
        return shooter;
    }

    static GameObject Character(string name, float x, GameObject bullet)
    {
        // A character has 4 health and one gun at x 0.
        var character = Shooter<PlayerController>(name, x, 4, bullet, 0);
        character.drySound = Clip("Dry");
        character.casingSound = Clip("Casing");
        character.speed = 3f;
        GameObject body = character.gameObject;
        body.AddComponent<Rigidbody2D>();
        return body;
    }

    static GameObject Ennemy(string name, float health, GameObject bullet, GameObject blood, GameObject drop, params float[] gunsAt)
    {
        var ennemy = Shooter<IAEnnemy>(name, 0, health, bullet, gunsAt);
        ennemy.bloodPool = blood;
        ennemy.dropItem = drop;
        ennemy.despawnTime = 5f;
        GameObject body = ennemy.gameObject;
        // This runs after Shooter has built the guns, hat and spawn points, so they leave the live
        // list along with the body.
        Engine.MakePrefab(body);
        return body;
    }
}
