using System.IO;
using System.Linq;
using StateMachine;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using CameraControl;

// the scene is shared: one test at a time
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class GameTests
{
	public GameTests()
	{
		Host.Clear();
	}

	private static void Play(params string[] commands)
	{
		foreach(string command in commands) Example.Command(command);
	}

	// the intro, then Z and M held over a second
	private static void StartGameplay()
	{
		Example.Build();
		Play("61", "70 Z M");
	}

	private static T Find<T>(string name) where T : Component
	{
		return GameObject.Find(name).GetComponent<T>();
	}

	private static float AngleTo(float angle, float target)
	{
		return ((angle - target) % 360f + 540f) % 360f - 180f;
	}

	private static string[] BarTexts()
	{
		return CanvasManager.Get(CanvasType.GAMEPLAY).transform.Cast<Transform>().Select(label => label.GetComponent<Text>().text).ToArray();
	}

	private static string[] Sounds()
	{
		return AudioManager.Get().transform.Cast<Transform>().Select(sound => sound.audio.clip.name).ToArray();
	}

	private static CameraControl.CameraControl NewCameraControl(Transform target = null)
	{
		CameraControl.CameraControl cameraControl = new GameObject("Main Camera").AddComponent<CameraControl.CameraControl>();
		cameraControl.followingConfig.transform = target;
		return cameraControl;
	}

	private static void Frames(int count)
	{
		for(int i = 0; i < count; i++) Host.RunFrame(1f / 60f);
	}

	[Fact]
	public void TheGameStartsInItsStartStateAndGoesToGameplayOnce()
	{
		Example.Build();
		Play("1");
		Assert.NotNull(GameObject.Find("Rope(Clone)"));
		Assert.False(CanvasManager.Get(CanvasType.GAMEPLAY).enabled);

		Play("60", "70 Z M", "30", "hit Vase 10");
		Assert.True(CanvasManager.Get(CanvasType.GAMEPLAY).enabled);
		Assert.Equal(13, Points.obstaclesCount);
		StateControl.Get().ChangeState(StateID.GAMEPLAY);
		Assert.Equal(18, Points.startObstaclesCount);
	}

	[Fact]
	public void TheIntroLowersThePlayerUnlocksTheLegsThenZAndMHeldStartGameplay()
	{
		Example.Build();
		Play("1");
		Transform body = GameObject.Find("playerBody").transform;
		Assert.Equal(4f, Find<DistanceJoint2D>("Rope(Clone)").distance, 1);
		Play("30 Z");
		Assert.Equal(0f, Find<Transform>("leftLeg").localEulerAngles.z);
		Assert.False(Find<Renderer>("IntroLight").enabled);

		Play("31");
		Assert.True(Find<Renderer>("IntroLight").enabled);
		Assert.Equal(1f, body.position.y, 0);
		PlayerController player = Find<PlayerController>("Player");
		Assert.False(player.restrictions.allowShooting || player.restrictions.allowHandPoses);

		Play("50 Z M", "1", "50 Z M");
		Assert.NotNull(GameObject.Find("Rope(Clone)"));
		Play("20 Z M");
		Assert.Null(GameObject.Find("Rope(Clone)"));
		Assert.Null(GameObject.Find("IntroLight"));
		Assert.True(player.restrictions.allowShooting && player.restrictions.allowHandPoses);
		Assert.False(body.rigidbody2D.fixedAngle);
	}

	[Fact]
	public void ZAndMTurnTheLegsAndFeetToTheirAnglesAndBackAsAllowed()
	{
		Example.Build();
		PlayerController player = Find<PlayerController>("Player");
		Play("61", "3 Z M");
		Assert.InRange(AngleTo(player.leftFoot.limbRigidbody.transform.localEulerAngles.z, 0f), -50f, 15f);
		Play("87 Z M");
		Assert.InRange(AngleTo(player.leftLeg.limbRigidbody.transform.localEulerAngles.z, -60f), -15f, 15f);
		Assert.InRange(AngleTo(player.leftFoot.limbRigidbody.transform.localEulerAngles.z, -30f), -15f, 15f);
		Assert.InRange(AngleTo(player.rightLeg.limbRigidbody.transform.localEulerAngles.z, -60f), -15f, 15f);
		Assert.InRange(AngleTo(player.rightFoot.limbRigidbody.transform.localEulerAngles.z, -30f), -15f, 15f);

		Play("1 K", "200");
		Assert.InRange(AngleTo(player.leftLeg.limbRigidbody.transform.localEulerAngles.z, 0f), -10f, 10f);
		Assert.Equal(0f, player.leftLeg.limbRigidbody.angularVelocity);
	}

	[Fact]
	public void SpaceShootsAlongTheBodysUpOnceUntilTheMultiplierAllowsAgain()
	{
		StartGameplay();
		PlayerController player = Find<PlayerController>("Player");
		Rigidbody2D body = player.shootConfig.bodyRigidbody;
		Play("1 Space", "1");
		Assert.Equal(15f, body.velocity.y, 3);
		Assert.True(player.shootConfig.shootParticles.enableEmission);
		Assert.Contains("stars", Sounds());
		Play("25");
		Assert.InRange(AngleTo(player.leftLeg.limbRigidbody.transform.localEulerAngles.z, 45f), -15f, 15f);
		Play("10");
		Assert.False(player.shootConfig.shootParticles.enableEmission);

		Play("1 Space", "1");
		Assert.Equal(15f, body.velocity.y, 3);
		Play("hit Vase 10", "hit Chandelier 10");
		Assert.False(player.shootConfig.shootAllowedIndicator.enabled);
		Play("hit Wardrobe 10");
		Assert.True(player.shootConfig.shootAllowedIndicator.enabled);
		Vector2 before = body.velocity;
		Play("1 Space", "1");
		Assert.Equal(before.y + 15f, body.velocity.y, 3);
		Play("200");
		Assert.False(player.restrictions.allowShooting);
	}

	[Fact]
	public void HandPosesChangeAtRandomTimesOnlyWhenAllowed()
	{
		Example.Build();
		Animator animator = Find<Animator>("Player");
		Play("1");
		int pose = animator.GetInteger("poseNumber");
		Play("300");
		Assert.Equal(pose, animator.GetInteger("poseNumber"));

		Play("70 Z M");
		pose = animator.GetInteger("poseNumber");
		System.Collections.Generic.List<int> changeFrames = new System.Collections.Generic.List<int>();
		for(int frame = 0; frame < 1200; frame++)
		{
			Frames(1);
			if(animator.GetInteger("poseNumber") != pose) changeFrames.Add(frame);
			pose = animator.GetInteger("poseNumber");
		}
		int[] intervals = changeFrames.Skip(1).Select((frame, i) => frame - changeFrames[i]).ToArray();
		Assert.True(intervals.Length >= 4);
		Assert.All(intervals, interval => Assert.InRange(interval, 119, 241));
		Assert.True(intervals.Distinct().Count() > 1);
	}

	[Fact]
	public void GameplayStartShowsTheBarCountsObstaclesWithVirtualChildsAndGivesFriction()
	{
		Example.Build();
		Resources.Load<GameObject>("Prefabs/Shard").AddComponent<SimpleObstacleBehaviour>().minPlayerSpeedToDestroy = 2f;
		Play("61", "70 Z M");
		Assert.True(CanvasManager.Get(CanvasType.GAMEPLAY).enabled);
		Assert.Equal(20, Points.startObstaclesCount);
		Assert.Same(Resources.Load<PhysicsMaterial2D>("Materials/defaultFriction"), Find<Collider2D>("Vase").sharedMaterial);
	}

	[Fact]
	public void AnObstacleBreaksOnlyWhenHitFastAfterItsFirstHalfSecond()
	{
		Example.Build();
		int points = Points.points;
		int multiplier = Points.multiplier;
		Play("1", "hit Vase 10");
		Assert.NotNull(GameObject.Find("Vase"));
		Play("30", "hit Vase 4");
		Assert.NotNull(GameObject.Find("Vase"));
		Assert.Equal(points, Points.points);

		Play("hit Vase 10");
		Assert.Null(GameObject.Find("Vase"));
		Assert.Equal(points + 5 * (multiplier + 1), Points.points);
		Transform shard = GameObject.Find("Shard(Clone)").transform;
		Assert.Same(GameObject.Find("Room").transform, shard.parent);
		Assert.Equal(6f, shard.position.x, 1);
		Assert.Equal(2f, shard.rigidbody2D.velocity.y, 1);
		Assert.Contains("glass", Sounds());
	}

	[Fact]
	public void AChandelierDropsItsSpriteParentWhenItBreaks()
	{
		Example.Build();
		Play("40", "hit Chandelier 10");
		Assert.Null(GameObject.Find("ChandelierSprite"));
		Assert.Null(GameObject.Find("Chandelier"));
	}

	[Fact]
	public void ALastPartExplodesBySizePushesBodiesInReachAndGoesWhenItsAnimationEnds()
	{
		Example.Build();
		Play("40");
		Find<Transform>("Vase").position = new Vector3(-2f, -3f, 0f);
		Play("hit Wardrobe 10");
		Transform explosion = GameObject.Find("Explosion(Clone)").transform;
		Assert.Equal(10f, explosion.localScale.x);
		Assert.Equal(0.448f, AudioManager.Get().transform.Cast<Transform>().Single(sound => sound.audio.clip.name == "bang").audio.volume, 3);
		Assert.True(Find<Rigidbody2D>("Vase").velocity.x > 0f);
		Assert.Equal(0f, Find<Rigidbody2D>("Chandelier").velocity.magnitude);
		Play("31");
		Assert.Null(GameObject.Find("Explosion(Clone)"));
	}

	[Fact]
	public void PointsGrowTimesTheMultiplierWhichDropsAfterItsTime()
	{
		StartGameplay();
		Points.points = 0;
		Play("hit Vase 10");
		Assert.Equal(new[] { "5", "+5", "x1", "28%" }, BarTexts());
		Play("hit Chandelier 10", "hit Wardrobe 10");
		Assert.Equal(new[] { "39", "+39", "x3", "100%" }, BarTexts());
		Play("170");
		Assert.Equal(3, Points.multiplier);
		Play("20");
		Assert.Equal(new[] { "39", "", "x0", "100%" }, BarTexts());
	}

	[Fact]
	public void SoundsPlayWithTheirConfigAndAMissingOneIsWarned()
	{
		Example.Build();
		Play("1");
		AudioManager.SoundConfig config = new AudioManager.SoundConfig { where = new Vector2(3f, 4f), volumeDownIfDuplicated = true, baseVolume = 0.5f };
		AudioSource first = AudioManager.Get().PlaySound("glass", config).source;
		AudioSource second = AudioManager.Get().PlaySound("glass", config).source;
		Assert.Equal(new Vector3(3f, 4f, 0f), first.transform.position);
		Assert.Equal(0.5f, first.volume);
		Assert.Equal(0.375f, second.volume);
		Assert.InRange(AudioManager.Get().PlaySound("stars", new AudioManager.SoundConfig { randomizePitch = true }).source.pitch, 0.7f, 1.3f);

		TextWriter console = System.Console.Out;
		StringWriter log = new StringWriter();
		System.Console.SetOut(log);
		try
		{
			Assert.Null(AudioManager.Get().PlaySound("piano"));
		}
		finally
		{
			System.Console.SetOut(console);
		}
		Assert.Contains("piano wasnt found", log.ToString());
	}

	[Fact]
	public void SoundsLeaveWhenTheirClipEndsOrWhenRemovedAndFollowTheGlobalPitch()
	{
		Example.Build();
		Play("1");
		AudioManager audio = AudioManager.Get();
		audio.PlaySound("glass");
		AudioManager.Sound bang = audio.PlaySound("bang", new AudioManager.SoundConfig { loop = true });
		audio.globalPitch = 2f;
		Assert.Equal(2f, bang.source.pitch);
		audio.globalPitch = 0.5f;
		audio.PlaySound("stars");
		Play("110");
		Assert.Contains("glass", Sounds());
		Play("15");
		Assert.DoesNotContain("glass", Sounds());
		Assert.Contains("stars", Sounds());
		Assert.Contains("bang", Sounds());
		audio.RemoveSound(bang);
		Play("1");
		Assert.DoesNotContain("bang", Sounds());
	}

	[Fact]
	public void MusicLoopsFollowsTheMultiplierAndStops()
	{
		Example.Build();
		GameplayMusicBehaviour music = GameplayMusicBehaviour.Get();
		music.gameplayAudioClips = music.gameplayAudioClips.Append(new GameplayMusicBehaviour.GameplayAudioClip { clipName = "piano" }).ToArray();
		Play("1");
		Assert.Equal(new[] { "music", "musicFast" }, music.gameplayAudioClips.Select(clip => clip.clipName));
		Assert.True(music.gameplayAudioClips.All(clip => clip.generatedSound.source.loop));
		Assert.Equal(0.5f, music.gameplayAudioClips[0].generatedSound.source.volume);

		music.SetDestinedMultiplier(10f);
		Play("60");
		Assert.InRange(music.gameplayAudioClips[0].generatedSound.source.volume, 0.85f, 0.95f);
		Assert.Equal(0f, music.gameplayAudioClips[1].generatedSound.source.volume);
		Play("500");
		Assert.Equal(1f, music.gameplayAudioClips[1].generatedSound.source.volume);

		music.StopMusic();
		Play("1");
		Assert.DoesNotContain("music", Sounds());
	}

	[Fact]
	public void TheCameraFollowsZoomsWithSpeedAndStaysInTheSceneWhenBound()
	{
		Rigidbody2D target = new GameObject("target").AddComponent<Rigidbody2D>();
		CameraControl.CameraControl cameraControl = NewCameraControl(target.transform);
		cameraControl.transform.position = new Vector3(0f, 0f, -10f);
		cameraControl.followingConfig.allowFovChange = true;
		target.velocity = new Vector2(3f, 0f);
		Frames(60);
		Assert.Equal(target.transform.position.x, cameraControl.transform.position.x, 1);
		Assert.True(cameraControl.camera.orthographicSize > 5.5f);

		target.velocity = Vector2.zero;
		target.transform.position = new Vector3(100f, 0f, 0f);
		cameraControl.sceneRect = new Rect(-20f, -12f, 40f, 24f);
		Frames(2);
		Assert.Equal(100f, cameraControl.transform.position.x);
		Assert.Equal(-10f, cameraControl.transform.position.z);
		cameraControl.boundToScene = true;
		Frames(2);
		Rect view = cameraControl.GetWorldRect();
		Assert.Equal(20f, view.xMax, 2);
		Assert.True(view.height <= 24f);
		Assert.Equal(-10f, cameraControl.transform.position.z);
	}

	[Fact]
	public void ShakesAndPlannedMovesRunInTurnOrTogetherWhenParallel()
	{
		CameraControl.CameraControl cameraControl = NewCameraControl();
		Frames(1);
		cameraControl.AddPlannedMove(new DestinationPlannedMove(new Vector2(10f, 0f), 1f));
		cameraControl.AddPlannedMove(new OffsetPlannedMove(new Vector2(0f, 5f), 1f));
		Frames(30);
		Assert.Equal(5f, cameraControl.transform.position.x, 0);
		Assert.Equal(0f, cameraControl.transform.position.y);
		Frames(60);
		Assert.Equal(10f, cameraControl.transform.position.x, 0);
		Assert.InRange(cameraControl.transform.position.y, 2f, 3f);
		float y = cameraControl.transform.position.y;
		cameraControl.SetPlannedMove(new PausePlannedMove(1f));
		Frames(30);
		Assert.Equal(y, cameraControl.transform.position.y);

		cameraControl.AddShake(new PauseShake(0.5f));
		cameraControl.AddShake(new ScaleBounceShake(2f, 0.5f, true));
		cameraControl.AddShake(new RotationShake(10f, 0.5f, false));
		Frames(15);
		Assert.NotEqual(5f, cameraControl.camera.orthographicSize);
		Assert.Equal(0f, cameraControl.transform.localEulerAngles.z);
		Frames(16);
		Assert.Equal(5f, cameraControl.camera.orthographicSize);
		Assert.NotEqual(0f, cameraControl.transform.localEulerAngles.z);
		cameraControl.SetShake(new PauseShake(1f));
		Frames(1);
		Assert.Equal(0f, cameraControl.transform.localEulerAngles.z);
	}

	[Fact]
	public void ATouchShakesTheCameraAndTheSmartShakeScalesWithSpeed()
	{
		CameraControl.CameraControl cameraControl = NewCameraControl();
		GameObject chandelier = new GameObject("chandelier");
		chandelier.AddComponent<ShakeOnTouchBehaviour>();
		SmartShakeOnTouchBehaviour smartShake = new GameObject("body").AddComponent<SmartShakeOnTouchBehaviour>();
		smartShake.velocityMinMax = new Utils.MinMax(3f, 20f);
		smartShake.shakePowerByVelocityMinMax = new Utils.MinMax(0.1f, 1f);
		smartShake.shakeDurationByVelocityMinMax = new Utils.MinMax(1f, 1f);
		Frames(1);
		chandelier.SendMessage("OnCollisionEnter2D", new Collision2D(null));
		Frames(1);
		Assert.InRange(((Vector2)cameraControl.transform.position).magnitude, 0.0001f, 0.5f);
		Frames(30);

		smartShake.rigidbody2D.velocity = new Vector2(2f, 0f);
		smartShake.gameObject.SendMessage("OnCollisionEnter2D", new Collision2D(null));
		Frames(1);
		Assert.Equal(Vector3.zero, cameraControl.transform.position);
		smartShake.rigidbody2D.velocity = new Vector2(3.5f, 0f);
		smartShake.gameObject.SendMessage("OnCollisionEnter2D", new Collision2D(null));
		for(int frame = 0; frame < 30; frame++)
		{
			Frames(1);
			Assert.InRange(((Vector2)cameraControl.transform.position).magnitude, 0.0001f, 0.127f);
		}
	}

	[Fact]
	public void ABouncePushesItselfOrTheOtherBodyAwayForTheLayersInItsMaskOnly()
	{
		BounceBehaviour wall = new GameObject("wall").AddComponent<BounceBehaviour>();
		wall.layerMask = 1 << LayerMask.NameToLayer("player");
		wall.bouncePower = 5f;
		Rigidbody2D player = new GameObject("player").AddComponent<Rigidbody2D>();
		GameObject foot = new GameObject("foot");
		foot.transform.parent = player.transform;
		foot.layer = LayerMask.NameToLayer("player");
		Collider2D obstacle = new GameObject("obstacle").AddComponent<Collider2D>();
		obstacle.gameObject.layer = LayerMask.NameToLayer("obstacle");
		ContactPoint2D contact = new ContactPoint2D(Vector2.zero, new Vector2(1f, 0f));

		wall.gameObject.SendMessage("OnCollisionEnter2D", new Collision2D(foot.AddComponent<Collider2D>(), contact));
		Assert.Equal(new Vector2(-5f, 0f).ToString(), player.velocity.ToString());
		wall.bounceSelf = true;
		Rigidbody2D wallBody = wall.gameObject.AddComponent<Rigidbody2D>();
		wall.gameObject.SendMessage("OnCollisionEnter2D", new Collision2D(foot.GetComponent<Collider2D>(), contact));
		Assert.Equal(new Vector2(5f, 0f).ToString(), wallBody.velocity.ToString());
		wall.gameObject.SendMessage("OnCollisionEnter2D", new Collision2D(obstacle, contact));
		Assert.Equal(new Vector2(5f, 0f).ToString(), wallBody.velocity.ToString());
	}

	[Fact]
	public void CanvasManagerGivesEachTypeOneFullScreenOverlayCanvas()
	{
		Canvas canvas = CanvasManager.Get(CanvasType.GAMEPLAY);
		Assert.Same(canvas, CanvasManager.Get(CanvasType.GAMEPLAY));
		Assert.Equal(RenderMode.ScreenSpaceOverlay, canvas.renderMode);
		Assert.NotNull(canvas.GetComponent<GraphicRaycaster>());
		RectTransform rect = (RectTransform)canvas.transform;
		Assert.Equal(Vector2.one, rect.anchorMax);
		Assert.Equal(Vector2.zero, rect.anchorMin);
		Host.Clear();
		Assert.True(CanvasManager.Get(CanvasType.GAMEPLAY) != null);
	}

	[Fact]
	public void ParticlesTakeTheirSortingLayerAndOrder()
	{
		Example.Build();
		Play("1");
		Renderer particles = Find<Renderer>("shootParticles");
		Assert.Equal("obstacle", particles.sortingLayerName);
		Assert.Equal(999, particles.sortingOrder);
	}
}
