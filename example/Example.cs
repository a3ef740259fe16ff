// The start. It does the host's part that Unity and the scene would do: it lays out one level in code, registers the
// assets that Resources would serve, then runs frames of 1/60 s from commands typed on standard input, one a line:
//   <frames> [keys...]    runs that many frames holding those keys (Z, M, Space, K)
//   hit <object> <speed>  sends the player's body at that speed into the object and reports the collision to both
// After each command it prints one line of what the screen and speakers would show.
using System;
using System.Globalization;
using System.Linq;
using StateMachine;
using UnityEngine;
using UnityEngine.UI;
using Utils;

public static class Example
{
	/// <summary>
	/// Each frame moves Time.time on by 1/60 s, so a "60" command runs one second.
	/// </summary>
	private const float FRAME_DURATION = 1f / 60f;
	/// <summary>
	/// At 1/60 s a frame, this is about 30 frames between the explosion clone appearing and
	/// AnimationEnded being sent to it.
	/// </summary>
	private const float EXPLOSION_ANIMATION_DURATION = 0.5f;

	/// <summary>
	/// The explosion clone seen on the last frame. When a different one, or none, is found, it is
	/// replaced and its start time is reset.
	/// </summary>
	private static GameObject m_explosion;
	private static float m_explosionStartTime;

	public static void Main()
	{
		Build();
		// Console.ReadLine gives null at the end of input, which ends the run. Each line gives
		// exactly one output line.
		for(string line = Console.ReadLine(); line != null; line = Console.ReadLine())
		{
			Console.WriteLine(Command(line));
		}
	}

	public static void Build()
	{
		// These two layers are given to the explosion mask, to every obstacle and to the player
		// body. The wall bounces only the player layer.
		int playerLayer = LayerMask.NameToLayer("player");
		int obstacleLayer = LayerMask.NameToLayer("obstacle");

		GameObject managers = new GameObject("Managers");
		Settings settings = managers.AddComponent<Settings>();
		settings.effectSettings.explosionSizeMinMax = new MinMax(1f, 20f);
		settings.effectSettings.explosionPowerMinMax = new MinMax(5f, 30f);
		settings.effectSettings.explosionDistanceMinMax = new MinMax(2f, 20f);
		// Sets one bit per layer, so explosions take in both the player body and the obstacles.
		settings.effectSettings.explosionLayerMask = 1 << playerLayer | 1 << obstacleLayer;
		managers.AddComponent<StateControl>().startStateID = StateID.INTRO;
		managers.AddComponent<BottomBarUI>();
		managers.AddComponent<GameplayMusicBehaviour>().gameplayAudioClips = new[]
		{
			new GameplayMusicBehaviour.GameplayAudioClip { clipName = "music", volumeMinMax = new MinMax(0.5f, 1f), multiplierAddMinMax = new MinMax(0f, 5f) },
			new GameplayMusicBehaviour.GameplayAudioClip { clipName = "musicFast", volumeMinMax = new MinMax(0f, 1f), multiplierAddMinMax = new MinMax(5f, 10f) }
		};
		// This template object carries one AudioSource. Register takes it out of the scene, so it
		// serves as the AudioManager's sound prefab and not as a live object.
		GameObject sound = new GameObject("Sound");
		sound.AddComponent<AudioSource>();
		Resources.Register("Prefabs/Sound", sound);
		new GameObject("Audio").AddComponent<AudioManager>().soundPrefab = sound;
		foreach(string clipName in new[] { "music", "musicFast", "stars", "glass", "bang" })
		{
			// The two music clips are 60 s long and the three effects are 1 s long. Each clip is
			// served at "Audio/" plus its name.
			Resources.Register("Audio/" + clipName, new AudioClip(clipName, clipName.StartsWith("music") ? 60f : 1f));
		}
		Resources.Register("Materials/defaultFriction", new PhysicsMaterial2D { name = "defaultFriction" });

		GameObject player = new GameObject("Player");
		// Place uses world coordinates, so the body sits at (0, 6) whatever the Player's position
		// is.
		GameObject body = Place(new GameObject("playerBody"), player, 0f, 6f);
		body.layer = playerLayer;
		Rigidbody2D bodyRigidbody = body.AddComponent<Rigidbody2D>();
		body.AddComponent<Collider2D>();
		SmartShakeOnTouchBehaviour smartShake = body.AddComponent<SmartShakeOnTouchBehaviour>();
		smartShake.velocityMinMax = new MinMax(3f, 20f);
		smartShake.shakePowerByVelocityMinMax = new MinMax(0.1f, 1f);
		smartShake.shakeDurationByVelocityMinMax = new MinMax(0.2f, 1f);
		PlayerController controller = player.AddComponent<PlayerController>();
		// Each limb's angle range runs from its swung angle to 0: the legs from -60 to 0, the feet
		// from 330 to 0.
		controller.leftLeg = Limb(body, "leftLeg", -60f);
		controller.rightLeg = Limb(body, "rightLeg", -60f);
		controller.leftFoot = Limb(body, "leftFoot", 330f);
		controller.rightFoot = Limb(body, "rightFoot", 330f);
		controller.shootConfig.bodyRigidbody = bodyRigidbody;
		controller.shootConfig.shootPower = 15f;
		// The chained assignment gives both legs 45 and then both feet 20.
		controller.shootConfig.leftLegAngle = controller.shootConfig.rightLegAngle = 45f;
		controller.shootConfig.leftFootAngle = controller.shootConfig.rightFootAngle = 20f;
		GameObject particles = Place(new GameObject("shootParticles"), body, 0f, 5.5f);
		particles.AddComponent<Renderer>();
		particles.AddComponent<ParticlesSpriteOrderBehaviour>();
		controller.shootConfig.shootParticles = particles.AddComponent<ParticleSystem>();
		controller.shootConfig.shootAllowedIndicator = Place(new GameObject("shootIndicator"), body, 0f, 7f).AddComponent<Renderer>();
		// The Animator is on the Player root, not on the body.
		player.AddComponent<PlayerAnimatorBehaviour>().animator = player.AddComponent<Animator>();

		GameObject introLight = new GameObject("IntroLight");
		introLight.AddComponent<Renderer>();
		introLight.AddComponent<LightTutorialScript>();

		GameObject cameraGo = new GameObject("Main Camera");
		// Camera.main finds the camera by this tag, and Report reads the camera through
		// Camera.main.
		cameraGo.tag = "MainCamera";
		cameraGo.transform.position = new Vector3(0f, 0f, -10f);
		cameraGo.AddComponent<Camera>();
		cameraGo.AddComponent<AudioListener>();
		CameraControl.CameraControl cameraControl = cameraGo.AddComponent<CameraControl.CameraControl>();
		cameraControl.followingConfig.transform = body.transform;
		cameraControl.followingConfig.allowFovChange = true;
		cameraControl.boundToScene = true;
		// The bound spans x from -20 to 20 and y from -12 to 12.
		cameraControl.sceneRect = new Rect(-20f, -12f, 40f, 24f);

		// Registering removes Rope, Explosion and Shard from the scene. Report and
		// EndExplosionAnimation later look for the spawned copies under the names "Rope(Clone)"
		// and "Explosion(Clone)".
		GameObject rope = new GameObject("Rope");
		rope.transform.position = new Vector3(0f, 10f, 0f);
		rope.AddComponent<DistanceLineBehaviour>();
		Resources.Register("Prefabs/Rope", rope);
		GameObject explosion = new GameObject("Explosion");
		explosion.AddComponent<ExplosionBehaviour>();
		Resources.Register("Prefabs/Explosion", explosion);
		GameObject shard = new GameObject("Shard");
		shard.transform.localPosition = new Vector3(0f, 0.5f, 0f);
		shard.AddComponent<Rigidbody2D>();
		Resources.Register("Prefabs/Shard", shard);

		GameObject room = new GameObject("Room");
		SimpleObstacleBehaviour vase = Obstacle<SimpleObstacleBehaviour>(room, "Vase", 6f, 1f);
		vase.audioFileName = "glass";
		// Breaking the vase is set to spawn one shard with force (60, 120) and to play the "glass"
		// clip.
		vase.virtualChilds = new[] { new SimpleObstacleBehaviour.ChildConfig { prefab = shard, force = new Vector2(60f, 120f) } };
		// The chandelier is placed at world (0, 9), which is one unit below its sprite parent at
		// (0, 10).
		GameObject chandelierSprite = Place(new GameObject("ChandelierSprite"), room, 0f, 10f);
		Obstacle<ChandelierObstacleBehaviour>(chandelierSprite, "Chandelier", 0f, 9f).gameObject.AddComponent<ShakeOnTouchBehaviour>();
		LastPartObstacleBehaviour wardrobe = Obstacle<LastPartObstacleBehaviour>(room, "Wardrobe", -6f, -3f);
		wardrobe.minPlayerSpeedToDestroy = 8f;
		// With the wardrobe's scale at 10, a renderer on it reports bounds 10 units across.
		wardrobe.transform.localScale = new Vector3(10f, 10f, 1f);
		wardrobe.gameObject.AddComponent<SpriteRenderer>();
		GameObject wall = Place(new GameObject("Wall"), room, 18f, 0f);
		wall.AddComponent<Collider2D>();
		BounceBehaviour bounce = wall.AddComponent<BounceBehaviour>();
		// Only the player layer bounces off the wall at x = 18.
		bounce.layerMask = 1 << playerLayer;
		bounce.bouncePower = 15f;
	}

	/// <summary>
	/// Returns the same object so that calls can be chained. x and y are world coordinates, not
	/// offsets from the parent.
	/// </summary>
	private static GameObject Place(GameObject go, GameObject parent, float x, float y)
	{
		go.transform.parent = parent.transform;
		go.transform.position = new Vector3(x, y, 0f);
		return go;
	}

	private static PlayerController.LimbConfig Limb(GameObject body, string limbName, float swungAngle)
	{
		// All four limbs start at world (0, 5) under the body. Report lists them because each has
		// a Rigidbody2D.
		GameObject limb = Place(new GameObject(limbName), body, 0f, 5f);
		return new PlayerController.LimbConfig { limbRigidbody = limb.AddComponent<Rigidbody2D>(), angleMinMax = new MinMax(swungAngle, 0f) };
	}

	private static T Obstacle<T>(GameObject parent, string obstacleName, float x, float y) where T : SimpleObstacleBehaviour
	{
		GameObject obstacle = Place(new GameObject(obstacleName), parent, x, y);
		// Report counts obstacles by this tag. The layer puts them inside the explosion mask.
		obstacle.tag = "obstacle";
		obstacle.layer = LayerMask.NameToLayer("obstacle");
		obstacle.AddComponent<Rigidbody2D>();
		obstacle.AddComponent<Collider2D>();
		return obstacle.AddComponent<T>();
	}

	/// <summary>
	/// For example, "30 z space" holds Z and Space for 30 frames, and "hit Vase 10" throws the body
	/// at the vase and then runs one frame, since frames keeps its value of 1 when hit is true.
	/// </summary>
	public static string Command(string line)
	{
		string[] words = line.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
		string[] keyNames = Enum.GetNames(typeof(KeyCode));
		int frames = 1;
		float speed = 0f;
		// Speed is parsed with the invariant culture, so "12.5" means twelve and a half whatever
		// the system locale is.
		bool hit = words.Length == 3 && words[0] == "hit" && float.TryParse(words[2], NumberStyles.Float, CultureInfo.InvariantCulture, out speed);
		// An empty line, a frame count that isn't a whole number, or any word that isn't a key
		// name gives the unknown message and runs no frames. Key names match without regard to
		// case. A count of 0 or less runs no frames and only reports.
		if(!hit && !(words.Length > 0 && int.TryParse(words[0], out frames) && words.Skip(1).All(word => keyNames.Contains(word, StringComparer.OrdinalIgnoreCase))))
		{
			return "Unknown command: " + line;
		}
		foreach(KeyCode key in Enum.GetValues(typeof(KeyCode)))
		{
			// Every key is set on every command, so keys not named are released. A hit command
			// releases all keys.
			Input.SetKey(key, !hit && words.Contains(key.ToString(), StringComparer.OrdinalIgnoreCase));
		}
		if(hit)
		{
			GameObject target = GameObject.Find(words[1]);
			// An unknown object name returns before any keys are pressed through Hit and before
			// any frame runs.
			if(target == null)
			{
				return "No object named " + words[1];
			}
			Hit(target, speed);
		}
		Frames(frames);
		return Report();
	}

	private static void Frames(int count)
	{
		for(int i = 0; i < count; i++)
		{
			// This is checked before each frame, so the clone's start time is the time of the
			// frame before the one it is first seen in.
			EndExplosionAnimation();
			Host.RunFrame(FRAME_DURATION);
		}
	}

	// the explosion's animation sends AnimationEnded when it ends
	private static void EndExplosionAnimation()
	{
		GameObject explosion = GameObject.Find("Explosion(Clone)");
		// This branch also handles the clone disappearing: explosion becomes null, which clears
		// the record.
		if(explosion != m_explosion)
		{
			m_explosion = explosion;
			m_explosionStartTime = Time.time;
		}
		else if(explosion != null && Time.time >= m_explosionStartTime + EXPLOSION_ANIMATION_DURATION)
		{
			explosion.SendMessage("AnimationEnded");
		}
	}

	// the physics engine's part: the body meets the object, and both hear of the collision
	private static void Hit(GameObject target, float speed)
	{
		Rigidbody2D body = GameObject.Find("Player").transform.FindChild("playerBody").rigidbody2D;
		Vector2 toTarget = target.transform.position - body.transform.position;
		// Gives the unit direction from body to target. For the body at (0, 6) and the vase at (6,
		// 1), toTarget is (6, -5) with length about 7.81, so the normal is about (0.77, -0.64).
		// The two positions must differ, because a zero length gives NaN components.
		Vector2 normal = toTarget * (1f / toTarget.magnitude);
		body.velocity = normal * speed;
		// The target hears of the hit first and gets the body's collider. The body then gets the
		// target's collider with the normal reversed.
		target.SendMessage("OnCollisionEnter2D", new Collision2D(body.GetComponent<Collider2D>(), new ContactPoint2D(target.transform.position, normal)));
		body.gameObject.SendMessage("OnCollisionEnter2D", new Collision2D(target.GetComponent<Collider2D>(), new ContactPoint2D(target.transform.position, -normal)));
	}

	public static string Report()
	{
		// The line reads like "t=0.50 light=on body=(0.0, 6.0) speed=0.0 legs=[0 0 0 0] camera=...
		// sounds=[] obstacles=3". The rope and bar parts appear only when those exist and are
		// shown.
		string report = "t=" + Time.time.ToString("F2", CultureInfo.InvariantCulture);
		GameObject rope = GameObject.Find("Rope(Clone)");
		if(rope != null)
		{
			report += " rope=" + rope.GetComponent<DistanceJoint2D>().distance.ToString("F1", CultureInfo.InvariantCulture);
		}
		GameObject introLight = GameObject.Find("IntroLight");
		report += " light=" + (introLight != null && introLight.GetComponent<Renderer>().enabled ? "on" : "off");
		Canvas bar = CanvasManager.Get(CanvasType.GAMEPLAY);
		if(bar.enabled)
		{
			// Empty texts are dropped, so a cleared new-points value leaves no gap.
			report += " bar=[" + string.Join(" ", bar.transform.Cast<Transform>().Select(label => label.GetComponent<Text>().text).Where(text => text != string.Empty)) + "]";
		}
		Transform body = GameObject.Find("Player").transform.FindChild("playerBody");
		report += " body=" + body.position.ToVector2() + " speed=" + body.rigidbody2D.velocity.magnitude.ToString("F1", CultureInfo.InvariantCulture);
		// Only children with a Rigidbody2D are listed, which keeps the particle and indicator
		// children out. Each angle is a whole number of degrees.
		report += " legs=[" + string.Join(" ", body.Cast<Transform>().Where(limb => limb.rigidbody2D != null).Select(limb => limb.localEulerAngles.z.ToString("F0", CultureInfo.InvariantCulture))) + "]";
		report += " camera=" + Camera.main.transform.position.ToVector2() + " depth=" + Camera.main.transform.position.z.ToString("F0", CultureInfo.InvariantCulture);
		// Lists the clip name of each sound object that sits under the AudioManager.
		report += " sounds=[" + string.Join(" ", AudioManager.Get().transform.Cast<Transform>().Select(sound => sound.audio.clip.name)) + "]";
		return report + " obstacles=" + GameObject.FindGameObjectsWithTag("obstacle").Length;
	}
}
