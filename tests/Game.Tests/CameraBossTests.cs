/*
 * Integration tests that boot the game through HostGame, start a returning player's race from the
 * menu and then step the engine frame by frame. They check the chase camera, the police car that
 * follows the player, the boss helicopter and booster timing. Race prepares the save, reaches the
 * menu, runs an optional setup, clicks play and waits for GameController to report that it is
 * initialized. RunUntil then steps frames until a condition holds or a deadline passes. The tests
 * read the singletons after Race returns, because Race starts a new game.
 */
using UnityEngine;
using Xunit;

public class CameraBossTests
{
	static GameController Game => GameController.instance;
	static Transform Player => Game.GetPlayerController().transform;

	// A returning player starts a race from the menu (GUIController.Play, as OnClickPlay does) and waits for the intro to end.
	static void Race(string before = "", System.Action setup = null)
	{
		string file = HostTests.ReturningPlayer();
		PlayerPrefs.SetInt("Bill", 20);
		HostGame.Start(file);
		HostGame.ToMenu();
		// setup runs on the menu before the play click, so a value it changes, such as
		// bossCheckTime, is already set when the race begins.
		setup?.Invoke();
		HostGame.Run(before + "\nclick GUIController.Play");
		// This waits at most 600 frames; if the intro has not ended by then, the assert below
		// fails the test.
		for (int i = 0; i < 600 && !Game.IsInitialized(); i++) EngineLoop.Step();
		Assert.True(Game.IsInitialized());
	}

	static bool RunUntil(System.Func<bool> done, float seconds)
	{
		// Each second asked for is 30 steps, so 2.5 seconds gives at most 75 steps. done is
		// checked again after the loop, so a false result means the deadline passed without the
		// condition being met.
		for (int i = 0; i < seconds * 30 && !done(); i++) EngineLoop.Step();
		return done();
	}

	[Fact]
	public void J3_IntroEndsWithTheCameraBehindThePlayerAndTheFollowerComesInThere()
	{
		Race();
		var cam = CameraFollow.instance;
		Assert.True(cam.IsLookingForward());
		// The default distance is negative, so the camera sits behind the player along z, within
		// half a unit of that offset.
		Assert.Equal(cam.distanceDefault, cam.TargetDistance);
		Assert.True(cam.TargetDistance < 0);
		Assert.InRange(cam.transform.position.z - Player.position.z, cam.TargetDistance - 0.5f, cam.TargetDistance + 0.5f);
		var follower = Game.GetEnemyFollowController().transform;
		Assert.True(follower.position.z < Player.position.z);

		// After 12 seconds the side-hit counter is started directly. Five frames later the
		// follower must be about as far behind the player as the camera is, within one unit.
		HostGame.Run("seconds 12");
		GameAttribute.gameAttribute.StartSideHitCounter(0, false);
		HostGame.Run("frames 5");
		Assert.InRange(follower.position.z - Player.position.z, cam.TargetDistance - 1f, cam.TargetDistance + 1f);
	}

	[Fact]
	public void J9_TheBossComesHoldsRaceTimeChangesLanesAndLeaves()
	{
		Race(setup: () => BossManager.Instance.bossCheckTime = 2);
		GameAttribute.gameAttribute.life = 1000; // the road's obstacles must not end the race while the boss is there
		var boss = BossManager.Instance;
		var heli = HostGame.Find<HelicopterMovementController>();
		Assert.Equal(100f, boss.BossAppearanceProbability);
		Assert.True(RunUntil(() => boss.BossHasAppeared, 3));
		Assert.Contains("boss: yes level: 1", HostGame.Run("state"));
		float held = Game.raceTime, maxX = 0;
		// This tracks the widest |x| the helicopter reaches. A false result means the boss is
		// still present after 10 seconds, and race time must not have moved during that time.
		Assert.False(RunUntil(() => { maxX = Mathf.Max(maxX, Mathf.Abs(heli.transform.position.x)); return !boss.BossHasAppeared; }, 10));
		Assert.Equal(held, Game.raceTime);
		Assert.True(heli.transform.position.z > Player.position.z + 9f);
		Assert.Equal(LanePosition.LaneSize, maxX, 3);

		// Once the boss leaves, the level rises to 2 and race time runs again. Ending the race
		// then stores "2" as the level reached.
		Assert.True(RunUntil(() => !boss.BossHasAppeared, 15));
		Assert.Equal(2, boss.GameLevel);
		Assert.True(RunUntil(() => !heli.gameObject.activeSelf, 10));
		Assert.True(Game.raceTime > held);
		HostGame.Run("click GameController.EndPlaying");
		Assert.Equal("2", boss.LevelReachedLastGame);
	}

	[Fact]
	public void BossRollsOnItsProbabilityAtEachCheck()
	{
		var boss = BossManager.Instance;
		// boss is read again inside setup because Race starts a new game, so the instance taken
		// before Race may belong to the earlier game.
		Race(setup: () => { boss = BossManager.Instance; boss.BossAppearanceProbability = 0; boss.bossCheckTime = 2; });
		// With probability 0, five check periods of 2 seconds bring no boss. Once the probability
		// is 100, the next check must bring it within 2.5 seconds.
		Assert.False(RunUntil(() => boss.BossHasAppeared, 10));
		boss.BossAppearanceProbability = 100;
		Assert.True(RunUntil(() => boss.BossHasAppeared, 2.5f));
	}

	[Fact]
	public void CameraNearerCarsGetTheSmallDistance()
	{
		Race("click ShopCharacter.BuyCar 2");
		Assert.Equal(2, ShopCharacter.instance.GetSelectedCar());
		Assert.Equal(CameraFollow.instance.distanceSmall, CameraFollow.instance.TargetDistance);
		Assert.Equal(Game.enemyFollowDistanceSmall, Game.GetEnemyFollowDistance());
	}

	[Fact]
	public void CameraShakesThenSettlesAndResetsBehindThePlayerInARaceButLetsGoForTheMenu()
	{
		Race();
		var cam = CameraFollow.instance;
		HostGame.Run("seconds 3");
		Vector3 rest = cam.transform.position - Player.position;
		cam.ActiveShake();
		HostGame.Run("frames 3");
		Assert.True((rest - (cam.transform.position - Player.position)).magnitude > 0.02f);
		HostGame.Run("seconds 1");
		Assert.True((rest - (cam.transform.position - Player.position)).magnitude < 0.01f);

		cam.ActiveShake();
		HostGame.Run("frames 3");
		// Calling Reset during a shake puts the camera at once at (0, height, TargetDistance) from
		// the player, looking forward.
		cam.Reset();
		Assert.True((new Vector3(0, cam.height, cam.TargetDistance) - (cam.transform.position - Player.position)).magnitude < 0.001f);
		Assert.True(cam.IsLookingForward());

		HostGame.Run("click GameController.EndPlaying");
		Assert.False(cam.IsLookingForward());
		// After the race ends, the camera is moved to the origin and must stay there, because it
		// no longer follows the player.
		cam.transform.position = Vector3.zero;
		HostGame.Run("frames 3");
		Assert.Equal(Vector3.zero, cam.transform.position);
	}

	[Fact]
	public void BoosterWaitsItsMinimumTimeThenComesByItsOdds()
	{
		Race();
		var boosters = BoosterManager.Instance;
		boosters.boosterOdds = 100;
		boosters.boosterMinTime = 3;
		boosters.InitBoosterTimes();
		HostGame.Run("seconds 4.5");
		// The booster is not allowed 4.5 seconds in, even though the minimum is 3, but it is
		// allowed by 5.5. A second call right after that returns false.
		Assert.False(boosters.CanPlaceBooster());
		HostGame.Run("seconds 1");
		Assert.True(boosters.CanPlaceBooster());
		Assert.False(boosters.CanPlaceBooster());
	}
}
