/*
 * Checks how PatternSystem lays, recycles and themes the road during a race. Race starts a
 * returning player's game, presses Play and steps frames until GameController reports it is
 * initialized, then returns the car's transform. Tests then move the car forward by hand with
 * Drive. They inspect the items Laid on the road, the active obstacle list, and the floor, cross
 * and sky materials. The helpers need a live race, so Race runs first in each race test.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class PatternTests
{
	// A race started from the menu; the car cannot be hurt and is moved on by hand.
	static Transform Race()
	{
		string file = HostTests.ReturningPlayer();
		HostGame.Start(file);
		HostGame.ToMenu();
		HostGame.Run("click GUICallbacks.OnClickPlay");
		// Waits at most 3000 frames for the race to initialize, and the loop ends early once it
		// has.
		for (int i = 0; i < 3000 && !GameController.instance.IsInitialized(); i++)
			EngineLoop.Step();
		GameAttribute.gameAttribute.ageless = true;
		HostGame.Run("frames 2");
		return GameController.instance.player.transform;
	}

	/// <summary>
	/// Returns every Item in the scene except those on an object that also carries a Controller.
	/// </summary>
	static Item[] Laid() => Object.FindObjectsOfType<Item>().Where(i => i.GetComponent<Controller>() == null).ToArray();

	static void Drive(Transform car, float dz)
	{
		car.position += new Vector3(0, 0, dz);
		// The three frames after each jump let the pattern system recycle passed items and lay new
		// ones ahead.
		HostGame.Run("frames 3");
	}

	[Fact]
	public void J3_ARaceLaysItemsAheadAndRecyclesThePassedOnes()
	{
		Transform car = Race();
		var first = Laid().ToDictionary(i => i, i => i.transform.position.z);
		Assert.NotEmpty(first);
		// Freshly laid items sit between 25 and 210 units ahead of the car.
		Assert.All(first.Values, z => Assert.InRange(z, car.position.z + 25, car.position.z + 210));
		for (int i = 0; i < 10; i++)
			Drive(car, 20);
		// After ten 20-unit drives the car is 200 units further on. Items first laid more than 10
		// units behind it count as passed.
		var passed = first.Keys.Where(i => first[i] < car.position.z - 10).ToList();
		Assert.NotEmpty(passed);
		// A passed item is either switched off or reused at a position ahead of the car, and at
		// least one must have been reused.
		Assert.All(passed, i => Assert.True(!i.gameObject.activeSelf || i.transform.position.z > car.position.z));
		Assert.Contains(passed, i => i.gameObject.activeSelf);
		Assert.DoesNotContain(Laid(), i => i.transform.position.z < car.position.z - 10);
		Assert.Contains(Laid(), i => i.transform.position.z > car.position.z + 100);
	}

	[Fact]
	public void J5_J6_J8_TheRoadLaysEveryItemTheCodeHandlesButNoBoosterBeforeItsTimer()
	{
		Transform car = Race();
		var seen = new HashSet<string>();
		for (int i = 0; i < 150; i++)
		{
			// 150 drives of 20 units cover 3000 units of road in 450 frames, and race time must
			// stay under the booster's minimum time.
			Drive(car, 20);
			foreach (Item it in Laid())
				seen.Add(it is Bomb ? "Bomb" : it is ObstacleType o && o.IsRamp ? "Ramp" : it.itemType.ToString());
		}
		Assert.True(GameController.instance.raceTime < BoosterManager.Instance.boosterMinTime);
		Assert.Contains("TunnelExit", seen);
		Assert.DoesNotContain("ItemBooster", seen);
		// Superset checks that each of the seven listed kinds was seen at least once.
		Assert.Superset(new HashSet<string> { "ItemMultiplyX5", "ItemMultiplyX10", "ItemCoinMultiplyX5", "ItemCoinMultiplyX10", "ItemBillMultiply", "Bomb", "Ramp" }, seen);
	}

	[Fact]
	public void J29_AThemeChangeSwitchesTheFloorCrossAndSkyMaterials()
	{
		Transform car = Race();
		var renderer = GameObject.Find("Floor").GetComponentInChildren<Renderer>();
		var sky = HostGame.Find<SkySelectorByTheme>();
		// skyboxMaterial is private, so it is read by reflection to check the textures the
		// selector puts on it.
		var skybox = (Material)typeof(SkySelectorByTheme).GetField("skyboxMaterial", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(sky);
		PatternSystem ps = PatternSystem.instance;
		// Setting both limits to 2 seconds makes the next theme change due 2 seconds after the
		// counters reset: still theme 0 at 1.5 s, theme 1 at 2.5 s.
		ps.themeMinTime = ps.themeMaxTime = 2;
		ps.ResetCounters();
		Assert.Equal(0, ps.CurrentThemeId);
		HostGame.Run("seconds 1.5");
		Assert.Equal(0, ps.CurrentThemeId);
		HostGame.Run("seconds 1");
		Assert.Equal(1, ps.CurrentThemeId);
		Assert.Equal("Theme1 Floor", renderer.material.name);
		// A cross obstacle loaded after the change already takes the Theme1 materials.
		var cross = Object.Instantiate(Resources.Load<GameObject>("Items/Cross_Moving_Obstacle")).transform;
		Assert.Equal("Theme1 CrossCenter", cross.Find("CrossCenter").GetComponent<Renderer>().material.name);
		Assert.Equal("Theme1 CrossSide", cross.Find("CrossSideLeft").GetComponent<Renderer>().material.name);
		// While paused, three more seconds bring no further theme change. The sky keeps its Theme0
		// texture until SaveMe applies the current theme.
		GameAttribute.gameAttribute.pause = true;
		HostGame.Run("seconds 3");
		Assert.Equal(1, ps.CurrentThemeId);
		Assert.Equal("Theme0 Sky", skybox.GetTexture("_FrontTex").name);
		HostGame.Run("click GameController.SaveMe");
		Assert.Equal("Theme1 Sky", skybox.GetTexture("_FrontTex").name);
		// Resetting the counters goes back to theme 0, and the floor material follows.
		ps.ResetCounters();
		Assert.Equal("Theme0 Floor", renderer.material.name);
	}

	[Fact]
	public void J29_NightFallDarkensTheClouds()
	{
		HostGame.Start(HostTests.ReturningPlayer());
		HostGame.ToMenu();
		var clouds = GameController.instance.cloudParticles.GetComponent<ParticleSystem>();
		// 75 seconds in the menu bring night, and the red channel of the clouds' start color must
		// then be 0.5 or below.
		HostGame.Run("seconds 75");
		Assert.True(SettingMaterial.instance.IsNight());
		Assert.InRange(clouds.startColor.r, 0f, 0.5f);
	}

	[Fact]
	public void LaidObstaclesAreActiveUntilPassedAndTheListHasNoDuplicates()
	{
		Transform car = Race();
		PatternSystem ps = PatternSystem.instance;
		var obstacles = ps.GetActiveObstacles();
		Assert.NotEmpty(obstacles);
		Assert.All(obstacles, g => Assert.True(g.activeSelf && g.transform.position.z > car.position.z));
		Assert.Equal(obstacles.Count, obstacles.Distinct().Count());
		GameObject first = obstacles.OrderBy(g => g.transform.position.z).First();
		int count = obstacles.Count;
		// Adding an obstacle already in the list leaves the count unchanged.
		ps.AddActiveObstacle(first);
		Assert.Equal(count, obstacles.Count);
		// Moves the car 11 units past the nearest obstacle, leaving it more than 10 units behind.
		// It must then have left the list or been reused ahead.
		Drive(car, first.transform.position.z - car.position.z + 11);
		Assert.All(ps.GetActiveObstacles(), g => Assert.True(g.activeSelf && g.transform.position.z > car.position.z - 10));
		Assert.True(!ps.GetActiveObstacles().Contains(first) || first.transform.position.z > car.position.z);
		// Reseted empties the active obstacle list.
		ps.Reseted();
		Assert.Empty(ps.GetActiveObstacles());
	}

	[Fact]
	public void ASaveMeLaysTheRoadAgainFromWhereThePlayerStands()
	{
		Transform car = Race();
		Drive(car, 55);
		var before = Laid();
		// After a 55-unit drive some items lie within 20 units ahead of the car.
		Assert.Contains(before, i => i.transform.position.z < car.position.z + 20);
		HostGame.Run("click GameController.SaveMe");
		Assert.All(before, i => Assert.False(i.gameObject.activeSelf));
		HostGame.Run("frames 1");
		Assert.NotEmpty(Laid());
		// SaveMe switches off every item laid so far. One frame later a new road starts at least
		// 25 units ahead of where the car stands.
		Assert.All(Laid(), i => Assert.True(i.transform.position.z >= car.position.z + 25));
	}
}
