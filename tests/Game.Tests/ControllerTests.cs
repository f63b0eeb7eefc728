/*
 * Integration tests of the racing car and what it meets on the road. They drive input through
 * HostGame commands (swipes, keys, clicks, timed runs) and then assert on the player Controller,
 * the GameAttribute race values and the GameController singletons. Race starts a returning
 * player's race from the menu and Tutorial starts a fresh player's tutorial race. Put and
 * Crossroad place item prefabs relative to the player's current lane and z, then enable them.
 * Other tests build colliders by hand to reach cases the stock prefabs do not cover: a mesh
 * obstacle, a ramp platform and a wrapping crossing car.
 */
using System.IO;
using UnityEngine;
using Xunit;

public class ControllerTests
{
	static GameAttribute Ga => GameAttribute.gameAttribute;

	// A returning player's race, driven through the menu's play button and the intro.
	static Controller Race()
	{
		string file = HostTests.ReturningPlayer();
		HostGame.Start(file);
		HostGame.ToMenu();
		// The random generator is seeded with a fixed value before play, so random spawns such as
		// the police cars come at the same times on every run.
		Random.InitState(7);
		HostGame.Run("click GUICallbacks.OnClickPlay");
		// Allows up to 3000 frames for the intro to finish before the player controller is
		// returned.
		for (int i = 0; i < 3000 && !GameController.instance.IsInitialized(); i++)
			EngineLoop.Step();
		return GameController.instance.GetPlayerController();
	}

	static Item Put(Item.TypeItem type, Controller p, float ahead, float x = 0)
	{
		// The enum name is used as the resource path, so Item.TypeItem.Coin loads "Items/Coin".
		var it = Object.Instantiate(Resources.Load<GameObject>("Items/" + type)).GetComponent<Item>();
		// The item goes in the player's lane, shifted by x, at height 0.75 and ahead units further
		// along z. A negative x puts it in the lane to the left.
		it.transform.position = new Vector3(p.GetCurrentLaneX() + x, 0.75f, p.transform.position.z + ahead);
		it.Enable();
		return it;
	}

	[Fact]
	public void J4_SwipeChangesLaneAndTheFollowerReplaysIt()
	{
		var p = Race();
		var f = GameController.instance.GetEnemyFollowController();
		HostGame.Run("frames 10\nswipe left");
		Assert.Equal(Controller.Position.Left, p.GetPositionStand());
		// The player's lane changes at once, while the follower is still in the middle. A second
		// later both sit at x -1.8.
		Assert.Equal(Controller.Position.Middle, f.GetPositionStand());
		HostGame.Run("seconds 1");
		Assert.Equal(-1.8f, p.transform.position.x, 2);
		Assert.Equal(Controller.Position.Left, f.GetPositionStand());
		Assert.Equal(-1.8f, f.transform.position.x, 2);
	}

	[Fact]
	public void J6_FrontHitKillsThenSaveMeCountsDownToGameOverWithCoinsAndHighScoreSaved()
	{
		var p = Race();
		HostGame.Run("seconds 2");
		// The coins are set just before the crash, so the saved Coin value below shows what the
		// race banked.
		Ga.coin = 12;
		Put(Item.TypeItem.Obstacle, p, 5);
		HostGame.Run("seconds 1");
		Assert.Equal(0, Ga.life);
		// The dead car is left to physics after the front hit.
		Assert.True(p.PhysicsEnabled());
		HostGame.Run("seconds 1");
		Assert.Contains("panelSaveMe", HostGame.Run("state"));
		// Distance is read while the save-me panel shows. The 4 seconds that follow, with no
		// choice made, must end the game with that distance saved as the high score.
		int distance = (int)Ga.distance;
		HostGame.Run("seconds 4");
		Assert.False(Ga.isPlaying);
		Assert.DoesNotContain("panelSaveMe", HostGame.Run("state"));
		string prefs = HostGame.Run("prefs");
		// The trailing "\n" matches the whole value, so a value such as Coin=120 would not pass.
		Assert.Contains("Coin=12\n", prefs);
		Assert.Contains("Highscore=" + distance + "\n", prefs);
	}

	[Fact]
	public void J6_ACarJumpingIntoATallMeshObstacleDropsAgainstIt()
	{
		var p = Race();
		HostGame.Run("seconds 2\nswipe up\nframes 8");
		var block = Object.Instantiate(Resources.Load<GameObject>("Items/Obstacle"));
		// DestroyImmediate removes the box collider at once, so only the trigger mesh collider
		// added next can be hit.
		Object.DestroyImmediate(block.GetComponent<BoxCollider>());
		var mesh = block.AddComponent<MeshCollider>();
		mesh.isTrigger = true;
		mesh.center = new Vector3(0, 0.5f, 0);
		// The block stands 1.8 high, one unit ahead of a car that is eight frames into a jump.
		block.transform.localScale = new Vector3(1, 1.8f, 1);
		block.transform.position = new Vector3(p.GetCurrentLaneX(), 0, p.transform.position.z + 1);
		block.GetComponent<Item>().Enable();
		HostGame.Run("frames 2");
		Assert.Equal(0, Ga.life);
		// Hit with its centre above the block's top third, the car is pushed back with the air force.
		Assert.Equal(-p.GetForceMagAir(), p.GetComponent<Rigidbody>().velocity.z, 1);
	}

	[Fact]
	public void J6_ShieldAbsorbsOneFrontHit()
	{
		var p = Race();
		// The shield is bought through the shop click and checked five frames later, before the
		// obstacle is placed.
		HostGame.Run("click ShopCharacter.UseShield\nframes 5");
		Assert.True(p.IsShieldActive());
		Put(Item.TypeItem.Obstacle, p, 5);
		HostGame.Run("seconds 1");
		Assert.Equal(1, Ga.life);
		Assert.False(p.IsShieldActive());
	}

	[Fact]
	public void J6_J29_ATunnelTakesThePlayerInAndOutAndItsWallSparesHimInside()
	{
		var p = Race();
		HostGame.Run("seconds 2");
		// The entrance, wall and exit lie 3, 8 and 12 units ahead in the player's lane. Life is
		// still 1 while the player is inside, even though the wall lies in the lane.
		Put(Item.TypeItem.TunnelEntrance, p, 3);
		Put(Item.TypeItem.TunnelWall, p, 8);
		Put(Item.TypeItem.TunnelExit, p, 12);
		HostGame.Run("seconds 2");
		Assert.True(p.IsTunnel());
		Assert.Equal(1, Ga.life);
		HostGame.Run("seconds 3");
		Assert.False(p.IsTunnel());
	}

	[Fact]
	public void J6_ARampLiftsTheCarOntoThePlatformBehindItsSlope()
	{
		var p = Race();
		HostGame.Run("seconds 2");
		var ramp = Object.Instantiate(Resources.Load<GameObject>("Items/Ramp"));
		// A platform 1.5 high, its box scaled up from 1, continuing the top of the slope.
		var platform = new GameObject("Platform", typeof(BoxCollider), typeof(Ramp));
		platform.transform.parent = ramp.transform;
		platform.transform.localPosition = new Vector3(0, 0, 13);
		// The scale of 1.5 on a unit box centred at 0.5 gives a platform whose top is at world
		// height 1.5. It starts 13 units past the ramp's origin and runs 20 units long.
		platform.transform.localScale = new Vector3(1, 1.5f, 1);
		platform.GetComponent<BoxCollider>().center = new Vector3(0, 0.5f, 0);
		platform.GetComponent<BoxCollider>().size = new Vector3(1.8f, 1, 20);
		platform.GetComponent<Ramp>().groundPlatform = true;
		ramp.transform.position = new Vector3(p.GetCurrentLaneX(), 0, p.transform.position.z + 5);
		ramp.GetComponent<Item>().Enable();
		HostGame.Run("seconds 2.5");
		Assert.True(p.IsRamp());
		// The car's bottom at 1.5, to two decimals, means it rests on the platform top.
		Assert.Equal(1.5f, p.GetBoxMin().y, 2);
		Assert.Equal(1, Ga.life);
	}

	[Fact]
	public void J6_AShieldThrowsACrossingCarsModelAndAPoliceCarThrowsAThrowable()
	{
		var p = Race();
		// Three seconds in, a police car is running, and the left key puts the player in its lane.
		// The shield is then bought.
		HostGame.Run("seconds 3\nkey LeftArrow\nframes 20\nclick ShopCharacter.UseShield\nframes 5");
		var r = GameController.instance.GetEnemyRandomController()[0];
		// The throwable is placed 3 units ahead of the police car. The crossing road is placed 4
		// units left of the player's lane and 5 units ahead.
		var thrown = Put(Item.TypeItem.Throw, p, r.transform.position.z - p.transform.position.z + 3);
		var cross = Object.Instantiate(Resources.Load<GameObject>("Items/Cross_Moving_Obstacle"));
		cross.transform.position = new Vector3(p.GetCurrentLaneX() - 4, 0, p.transform.position.z + 5);
		foreach (Item it in cross.GetComponentsInChildren<Item>())
			it.Enable();
		string log = HostGame.Run("seconds 1");
		// The log of that second must hold no exception, the shield must be spent, life must still
		// be 1, and the throwable must have fallen below -50.
		Assert.DoesNotContain("Exception", log);
		Assert.False(p.IsShieldActive());
		Assert.Equal(1, Ga.life);
		Assert.True(thrown.transform.position.y < -50);
	}

	// A crossroad laid ahead of the player, its crossing cars (right-going, then left-going) enabled.
	static CrossMovingObstacle[] Crossroad(Controller p, float ahead)
	{
		var cross = Object.Instantiate(Resources.Load<GameObject>("Items/Cross_Moving_Obstacle"));
		// The crossroad is centred at x 0 rather than in the player's lane, and the cars are
		// returned in the order GetComponentsInChildren gives.
		cross.transform.position = new Vector3(0, 0, p.transform.position.z + ahead);
		var cars = cross.GetComponentsInChildren<CrossMovingObstacle>();
		foreach (var car in cars)
			car.Enable();
		return cars;
	}

	[Fact]
	public void J6_ACrossingCarCrossesAsThePlayerNearsAndSparesTheLaneItLeavesFree()
	{
		var p = Race();
		// Index 1 is the car heading left. The right key moves the player into the right lane,
		// which that car leaves free.
		var left = Crossroad(p, 30)[1];
		float x = left.transform.position.x, sideHit = Ga.sideHit;
		HostGame.Run("seconds 1\nkey RightArrow\nseconds 3");
		Assert.NotEqual(x, left.transform.position.x);
		// The car heading left waits across the left and middle lanes; the right lane stays free.
		Assert.InRange(left.GetBoxMin().x, -2.8f, -1.8f);
		// A box from about -2.8 to -1.8 on the left up to 0 to 1 on the right covers the lane
		// centres -1.8 and 0 but not 1.8.
		Assert.InRange(left.GetBoxMax().x, 0f, 1f);
		HostGame.Run("seconds 3.5");
		// The player must have passed more than 5 units beyond the crossroad, with neither life
		// nor the side-hit count changed.
		Assert.True(p.transform.position.z > left.transform.parent.position.z + 5);
		Assert.Equal(1, Ga.life);
		Assert.Equal(sideHit, Ga.sideHit);
		// Far ahead, a car heading left that passes its limit wraps to the right and crosses the lanes again.
		var wrapping = Crossroad(p, 150)[1];
		// A local x of -15.1 puts the car past its limit. Over 60 frames its box must reach both
		// beyond 1.8 and below -1.8, so it covers all three lanes.
		wrapping.transform.localPosition = new Vector3(-15.1f, 0, wrapping.transform.localPosition.z);
		float least = float.MaxValue, most = float.MinValue;
		for (int i = 0; i < 60; i++)
		{
			EngineLoop.Step();
			least = Mathf.Min(least, wrapping.GetBoxMin().x);
			most = Mathf.Max(most, wrapping.GetBoxMax().x);
		}
		Assert.True(most > 1.8f && least < -1.8f, least + " to " + most);
	}

	[Fact]
	public void J6_AVerticalObstacleWithoutParticlesOrCrashMarkSpawnsAndFalls()
	{
		var p = Race();
		// Both timers are zeroed so that nothing on the controller delays the vertical obstacle.
		GameController.instance.verticalObstacleIniTime = 0;
		GameController.instance.verticalObstacleMinTime = 0;
		var v = Object.Instantiate(Resources.Load<GameObject>("Items/Vertical_Obstacle")).GetComponent<VerticalObstacle>();
		// Clearing the falling and crashing particles and the crash texture exercises the path
		// where the obstacle has none of them.
		v.particlesVerticalFalling = v.particlesVerticalCrashing = v.textureVerticalCrashing = null;
		v.transform.position = new Vector3(p.GetCurrentLaneX(), 0, p.transform.position.z + 40);
		v.Enable();
		Assert.Contains(v.gameObject, PatternSystem.instance.GetActiveObstacles());
		// Once enabled, the obstacle is listed among the active obstacles and starts at height 50,
		// then it must drop within 10 frames.
		Assert.Equal(50f, v.transform.position.y);
		HostGame.Run("frames 10");
		Assert.True(v.transform.position.y < 50f);
	}

	[Fact]
	public void J8_PowerUpsStartOnPickUpAndTimeOut()
	{
		var p = Race();
		Ga.ageless = true;
		HostGame.Run("seconds 1");
		float d = Ga.distance;
		HostGame.Run("seconds 1");
		// plain is the distance one second adds without a multiplier.
		float plain = Ga.distance - d;
		Put(Item.TypeItem.ItemMultiplyX2, p, 3);
		Put(Item.TypeItem.ItemMagnet, p, 4);
		HostGame.Run("frames 40");
		Assert.Equal(2, Ga.multiplyValue);
		Assert.True(p.magnet.activeSelf);
		d = Ga.distance;
		HostGame.Run("seconds 1");
		// With the x2 multiplier, the distance gained in a second must be between 1.8 and 2.2
		// times plain.
		Assert.InRange(Ga.distance - d, plain * 1.8f, plain * 2.2f);
		float speed = Ga.speed;
		HostGame.Run("click ShopCharacter.UseImpulse\nframes 3");
		Assert.True(p.IsSprintActive());
		// The impulse adds sprintSpeed to the speed, checked to one decimal.
		Assert.Equal(speed + p.sprintSpeed, Ga.speed, 1);
		HostGame.Run("seconds 10");
		Assert.False(p.IsSprintActive());
		Assert.False(p.IsMultiplyActive());
		Assert.False(p.magnet.activeSelf);
		Assert.Equal(1, Ga.multiplyValue);
		// Ten seconds later every power-up is off. The speed must be back between its earlier
		// value and one above it.
		Assert.InRange(Ga.speed, speed, speed + 1);
	}

	[Fact]
	public void LanesEndAtTheEdgesAndAJumpLands()
	{
		var p = Race();
		Ga.ageless = true;
		HostGame.Run("key RightArrow\nframes 20\nkey RightArrow\nframes 20");
		Assert.Equal(Controller.Position.Right, p.GetPositionStand());
		Assert.Equal(1.8f, p.transform.position.x, 2);
		// From the right lane, three moves to the left stop at the left edge at x -1.8 rather than
		// going past it.
		HostGame.Run("swipe left\nswipe left\nkey LeftArrow\nframes 20");
		Assert.Equal(Controller.Position.Left, p.GetPositionStand());
		Assert.Equal(-1.8f, p.transform.position.x, 2);
		HostGame.Run("swipe up\nframes 2");
		Assert.False(p.IsGrounded());
		HostGame.Run("seconds 1");
		Assert.True(p.IsGrounded());
	}

	[Fact]
	public void ASideHitUndoesTheLaneChangeAndSetsThePoliceOn()
	{
		var p = Race();
		var f = GameController.instance.GetEnemyFollowController();
		Ga.ageless = true;
		// ageless stays on for the 11 seconds and is turned off just before the hit that must
		// count. The follower is not running before that hit.
		HostGame.Run("seconds 11");
		Assert.False(f.IsRunning());
		Ga.ageless = false;
		// The obstacle sits level with the car in the lane to its left, so moving left hits it
		// side-on.
		Put(Item.TypeItem.Obstacle, p, 0, -1.8f);
		HostGame.Run("frames 2\nkey LeftArrow\nframes 30");
		Assert.Equal(Controller.Position.Middle, p.GetPositionStand());
		// The side hit sends the car back to the middle lane at x 0 and costs no life. It counts
		// one side hit and sets the follower running.
		Assert.Equal(0f, p.transform.position.x, 2);
		Assert.Equal(1, Ga.life);
		Assert.Equal(1, Ga.sideHit);
		Assert.True(f.IsRunning());
	}

	[Fact]
	public void J5_ARowOfCoinsAddsToTheRaceAndTheHud()
	{
		var p = Race();
		HostGame.Run("seconds 1");
		int c = Ga.coin;
		for (int i = 0; i < 3; i++)
			Put(Item.TypeItem.Coin, p, 4 + i);
		HostGame.Run("seconds 1");
		Assert.Equal(c + 3, Ga.coin);
		Assert.Equal("" + Ga.coin, GUIController.instance.coins.text);
	}

	[Fact]
	public void J10_PauseStopsTheRaceAndResumeContinuesAfterTheCountdown()
	{
		var p = Race();
		HostGame.Run("seconds 1");
		HostGame.Run("click GUIController.Pause\nframes 2");
		Assert.Contains("panelPause", HostGame.Run("state"));
		float d = Ga.distance, z = p.transform.position.z;
		HostGame.Run("seconds 2");
		Assert.Equal(d, Ga.distance);
		// While paused, neither the distance nor the player's z moves over 2 seconds.
		Assert.Equal(z, p.transform.position.z);
		HostGame.Run("click GUIController.Resume 3\nseconds 3");
		Assert.DoesNotContain("panelPause", HostGame.Run("state"));
		// Three seconds after the resume click, the panel is gone but the distance has not moved
		// yet. In the next 2 seconds both the distance and z must grow by more than 5.
		Assert.Equal(d, Ga.distance);
		HostGame.Run("seconds 2");
		Assert.True(Ga.distance > d + 5);
		Assert.True(p.transform.position.z > z + 5);
	}

	[Fact]
	public void J7_J14_RandomPoliceSpawnStealCoinsDodgeAndRideLevelUntouchedAndAJumpOntoOneScoresCountsAndGivesCoinsBack()
	{
		var p = Race();
		var gc = GameController.instance;
		HostGame.Run("seconds 3\nkey LeftArrow\nframes 20");
		var r = gc.GetEnemyRandomController()[0];
		Assert.True(r.IsRunning());
		Assert.Equal(p.GetPositionStand(), r.GetPositionStand());
		HostGame.Run("seconds 9");
		// The coin is placed 3 units ahead of the police car. Twenty frames later the car's magnet
		// is on, the coin is inactive and the player's count is unchanged.
		var stolen = Put(Item.TypeItem.Coin, p, r.transform.position.z - p.transform.position.z + 3);
		int c = Ga.coin;
		HostGame.Run("frames 20");
		Assert.True(r.magnet.activeSelf);
		Assert.False(stolen.IsItemActive());
		Assert.Equal(c, Ga.coin);
		// The player closes in: the car dodges to the next lane and rides level with the player, touching nothing.
		HostGame.Run("seconds 10");
		Assert.True(r.IsRunning());
		Assert.Equal(Controller.Position.Middle, r.GetPositionStand());
		Assert.InRange(r.transform.position.z - p.transform.position.z, -1f, 2f);
		// After the 10 seconds the side-hit count must equal its maximum.
		Assert.Equal(Ga.sideHitMax, Ga.sideHit);
		// A jump, then a swerve onto its roof.
		c = Ga.coin;
		float d = Ga.distance;
		HostGame.Run("swipe up\nkey RightArrow\nframes 10");
		// Landing on the roof stops the police car and costs no life. It adds coinsAddEnemy times
		// the coin multiplier, at least scoreAddEnemy distance, and one police hit to the
		// missions.
		Assert.False(r.IsRunning());
		Assert.Equal(1, Ga.life);
		Assert.Equal(c + gc.coinsAddEnemy * gc.coinMultiplyValue, Ga.coin);
		Assert.True(Ga.distance >= d + gc.scoreAddEnemy);
		Assert.Equal(1, Missions.Instance.PoliceHits);
		Ga.ageless = true;
		HostGame.Run("frames 30");
		Assert.NotEmpty(r.giveCoin);
		// After 30 frames with ageless on, the coins the car gives back exist and are all
		// inactive.
		Assert.All(r.giveCoin, coin => Assert.False(coin.activeSelf));
		// The XL car (it comes after 45 s) put level in the next lane: the same jump pays its XL score.
		var xl = gc.GetEnemyRandomControllerXL();
		// The XL car is placed by hand in the right lane, one unit ahead, with no rotation, so the
		// same jump and right key land on it.
		xl.transform.position = new Vector3(gc.GetRightLaneX(), 0.5f, p.transform.position.z + 1);
		xl.transform.rotation = Quaternion.identity;
		c = Ga.coin;
		Ga.ageless = false;
		HostGame.Run("swipe up\nkey RightArrow\nframes 4");
		Assert.Equal(c + gc.coinsAddEnemyXL * gc.coinMultiplyValue, Ga.coin);
	}

	// A fresh player's tutorial race, once the game is set up.
	static GameController Tutorial()
	{
		HostGame.Start();
		// GameController.instance is checked for null first because it may not exist yet while a
		// fresh game is starting. Up to 3000 frames are allowed.
		for (int i = 0; i < 3000 && !(GameController.instance != null && GameController.instance.IsInitialized()); i++)
			EngineLoop.Step();
		return GameController.instance;
	}

	[Fact]
	public void J13_FirstPlayTutorialStepsPassAsThePlayerDoesThemAndItsEndIsSaved()
	{
		var gc = Tutorial();
		Assert.True(gc.IsDoingTutorial());
		HostGame.Run("seconds 1\nswipe left\nseconds 1");
		Assert.Equal(1, gc.tutorialStep);
		HostGame.Run("swipe right\nseconds 1");
		// A right swipe does not advance this step, but the right arrow key does.
		Assert.Equal(1, gc.tutorialStep);
		HostGame.Run("key RightArrow\nseconds 1");
		Assert.Equal(2, gc.tutorialStep);
		HostGame.Run("click ShopCharacter.UseImpulse\nseconds 1");
		Assert.Equal(3, gc.tutorialStep);
		HostGame.Run("swipe up\nseconds 2");
		Assert.Equal(4, gc.tutorialStep);
		// The distance stays 0 through the tutorial steps.
		Assert.Equal(0, Ga.distance);
		HostGame.Run("seconds 7\nclick ShopCharacter.UseImpulse\nframes 3\nkey LeftArrow\nframes 3\nkey LeftArrow\nseconds 2");
		Assert.Equal(5, gc.tutorialStep);
		// At step 5 the police car is not running.
		Assert.False(gc.GetEnemyRandomController()[0].IsRunning());
		HostGame.Run("click ShopCharacter.UseShield\nseconds 4");
		Assert.Equal(6, gc.tutorialStep);
		Assert.True(gc.IsDoingTutorial());
		HostGame.Run("seconds 2");
		Assert.False(gc.IsDoingTutorial());
		// The end of the tutorial is saved as Tutorial=False.
		Assert.Contains("Tutorial=False", HostGame.Run("prefs"));
	}

	[Fact]
	public void J13_AnEnemyStepWithoutAHintStillBringsThePolice()
	{
		var gc = Tutorial();
		// The hint of the "enemy" step is removed. The same inputs as the full tutorial still
		// reach step 4, and 3 seconds later the police car must be running.
		gc.tutorialSteps[gc.GetTutorialStepInd("enemy")].gui = null;
		HostGame.Run("seconds 1\nswipe left\nseconds 1\nswipe right\nseconds 1\nkey RightArrow\nseconds 1\nclick ShopCharacter.UseImpulse\nseconds 1\nswipe up\nseconds 2");
		Assert.Equal(4, gc.tutorialStep);
		HostGame.Run("seconds 3");
		Assert.True(gc.GetEnemyRandomController()[0].IsRunning());
	}

	[Fact]
	public void J13_ATutorialObstacleEnabledAgainMidScaleGrowsToItsFullSize()
	{
		var gc = Tutorial();
		// This is the prefab's own scale, the size the obstacle must end at.
		Vector3 full = Resources.Load<GameObject>("Items/Obstacle").transform.localScale;
		var o = Put(Item.TypeItem.Obstacle, gc.GetPlayerController(), 30);
		HostGame.Run("frames 3");
		// The obstacle is disabled and enabled again three frames into its growth. Fifteen frames
		// later its scale must equal the prefab's scale exactly.
		o.Disable();
		o.Enable();
		HostGame.Run("frames 15");
		Assert.Equal(full, o.transform.localScale);
	}
}
