// Builds the race scene and plays it from standard input.
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityStandardAssets.Utility;

// Runs Build once before any input is read, so Race.gm and Race.enemy are set for the first line.
Race.Load();
for (string line; (line = Console.ReadLine()) != null;)
{
    // For example, "D Space 0.5" holds D and Space for 0.5 s, and a line with only a number holds
    // no keys.
    var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
    if (line == "restart")
        Race.gm.ResetScene();
    else
        Race.Play(float.Parse(words[^1]), words[..^1].Select(Enum.Parse<KeyCode>).ToArray());
    var (gm, car, e) = (Race.gm, Race.gm.player, Race.enemy);
    // sprite may be null until one is assigned; victory is checked first, so at most one end
    // marker prints.
    Console.WriteLine($"t {Time.time:F2}  HP {gm.HPtext.text}  car {car.transform.position} {car.GetComponent<SpriteRenderer>().sprite?.name}  enemy {e.transform.position} speed {e.speed}"
        + (gm.victoryPanel.activeSelf ? "  VICTORY" : gm.gameoverPanel.activeSelf ? "  GAME OVER" : ""));
}

public static class Race
{
    public static VertexManager gm;
    public static EnemyManager enemy;

    public static void Load()
    {
        // LoadScene(0) reruns this builder on each call.
        SceneManager.builders[0] = Build;
        SceneManager.LoadScene(0);
    }

    public static void Play(float seconds, params KeyCode[] keys)
    {
        // Replacing the held set releases the keys from an earlier Play.
        Input.held.Clear();
        Input.held.UnionWith(keys);
        // At 0.02 s a frame, 0.3 s gives 15 frames; 0.01 s gives 0.5, which MathF.Round rounds to
        // even, 0, so no frame runs.
        for (int i = 0; i < MathF.Round(seconds / Time.fixedDeltaTime); i++)
            PlayerLoop.RunFrame();
    }

    static GameObject Box(string tag, float x, float y, float z)
    {
        var g = new GameObject(tag) { tag = tag };
        g.AddComponent<BoxCollider>().size = new Vector3(x, y, z);
        return g;
    }

    static void Build()
    {
        new GameObject("Camera").AddComponent<Camera>().transform.rotation = Quaternion.AngleAxis(60, Vector3.right);
        // Bones sit at z 0, 30, ..., 150, each parented to the one before, so the chain from
        // gm.firstBone holds all six.
        var bones = new Transform[6];
        for (int i = 0; i < bones.Length; i++)
        {
            bones[i] = new GameObject("Bone").transform;
            bones[i].position = new Vector3(0, 0, 30 * i);
            if (i > 0)
                bones[i].SetParent(bones[i - 1]);
        }
        // Walls at x = ±6, 160 long around z 75, span z -5 to 155 and so cover the whole bone
        // path.
        Box("Edge", 1, 2, 160).transform.position = new Vector3(-6, 0, 75);
        Box("Edge", 1, 2, 160).transform.position = new Vector3(6, 0, 75);

        // AsPrefab takes the template out of the scene list, so it gets no frames or collisions;
        // only its Instantiate copies act.
        var rocket = Box("Rocket", 0.5f, 0.5f, 1).AsPrefab();
        rocket.AddComponent<Rigidbody>().mass = 10;
        rocket.AddComponent<RocketScript>();
        var repair = Box("RepairUp", 2, 2, 2).AsPrefab();
        repair.GetComponent<BoxCollider>().isTrigger = true;
        repair.AddComponent<SpriteRenderer>();
        repair.AddComponent<Autosprite>();
        var explosion = new GameObject("Explosion").AsPrefab();
        explosion.AddComponent<TimedObjectDestructor>();

        var manager = new GameObject("GameManager");
        manager.AddComponent<AudioSource>();
        gm = manager.AddComponent<VertexManager>();
        gm.firstBone = bones[0];
        gm.HPslider = manager.AddComponent<Slider>();
        gm.HPtext = manager.AddComponent<Text>();
        gm.victoryPanel = new GameObject("VictoryPanel");
        gm.gameoverPanel = new GameObject("GameOverPanel");
        gm.victoryPanel.SetActive(false);
        gm.gameoverPanel.SetActive(false);

        enemy = Box("Enemy", 2, 1, 3).AddComponent<EnemyManager>();
        enemy.gm = gm;
        enemy.repairUpPrefab = repair;
        enemy.explPrefab = explosion;

        var car = gm.player = Box("Player", 1, 1, 2);
        car.AddComponent<Rigidbody>().mass = 20;
        car.AddComponent<SpriteRenderer>();
        car.AddComponent<ParticleSystem>();
        var player = car.AddComponent<PlayerManager>();
        player.gm = gm;
        player.rocketPrefab = rocket;
        // Every public Sprite field gets a sprite named after the field, so the sprite name shows
        // which field is in use.
        foreach (var field in typeof(PlayerManager).GetFields().Where(f => f.FieldType == typeof(Sprite)))
            field.SetValue(player, new Sprite { name = field.Name });

        var track = new GameObject("Track");
        track.AddComponent<MeshFilter>().mesh = new Mesh { vertices = bones.Select(b => b.position).ToArray() };
        track.AddComponent<VertexContainer>().enemy = new GameObject("Marker").transform;
    }
}
