/*
 * Checks enemies in the example level. Camp edits the level before it starts: it adds a fourth
 * road point at (0,2) linked to point 1, an inactive bandit template with a fight work and an
 * Enemy of speed 8, and a camp whose EnemyGenerator, set to one second between enemies, targets
 * the sawmill. When blocked, it also adds a rock with DangerWeight 1. Follower builds a building
 * of type T on the walker's row. Each test runs the engine for set seconds and then checks the
 * enemies through FindObjectsOfType, the sawmill's reachability and work state, and distances.
 */
using System.Collections.Generic;
using System.Linq;
using game;
using Interactable;
using UnityEngine;
using Xunit;
using static Example.LevelScene;

namespace Program.Tests
{
	/// <summary>
	/// J10 in the example's level with a bandit camp on a side road at (0,2) off the crossing (0,-2).
	/// </summary>
	public class BanditTests : EngineTest
	{
		/// <summary>
		/// The camp sends bandits to the sawmill; a blocked road has a rock of danger at the crossing.
		/// </summary>
		static InteractableObject Camp(bool blocked)
		{
			var roads = GameObject.Find("Roads").GetComponent<CWaypoints>();
			// GetChild(3) below reaches this new point only when Roads already holds three points;
			// link (1,3) joins the new point to point 1.
			new GameObject("point").transform.SetParent(roads.transform);
			roads.transform.GetChild(3).position = new Vector3(0, 2);
			roads.links.Add(new CWaypoints.Link(1, 3));
			var prefabs = new GameObject("BanditPrefabs");
			// The template's parent is inactive, so FindObjectsOfType<Enemy>, which skips inactive
			// objects, counts only spawned bandits.
			prefabs.SetActive(false);
			var bandit = Building("bandit", Vector3.zero, prefabs.transform);
			bandit.GetComponent<StateController>().GetStates.Add(Work("fight", 1, Cost(Gold, 0), new ResourceList()));
			bandit.mainImage.gameObject.AddComponent<Animator>();
			bandit.gameObject.AddComponent<Enemy>().speed = 8;
			var camp = Building("camp", new Vector3(0, 3));
			var generator = camp.gameObject.AddComponent<EnemyGenerator>();
			SetField(generator, "timeBetweenEnemies", 1f);
			SetField(generator, "affectedBuildings", new List<InteractableObject> { Sawmill });
			SetField(generator, "enemyPrefab", bandit.GetComponent<Enemy>());
			SetField(generator, "generatePosition", camp.transform);
			// Unblocked gives null; blocked gives the rock, so the test can lower its DangerWeight
			// later.
			if (!blocked) return null;
			var rock = Building("rock", new Vector3(0, -2.5f));
			rock.DangerWeight = 1;
			return rock;
		}

		[Fact]
		public void BanditBlocksTheRoadUntilAWorkerDefeatsIt()
		{
			StartLevel(() => Camp(false));
			Engine.Run(2f);
			var enemy = Object.FindObjectsOfType<Enemy>().Single();
			// The bandit waits on the crossing at (0,-2), and the sawmill is then not reachable.
			Assert.Equal(new Vector3(0, -2), enemy.transform.position);
			Assert.False(Sawmill.PlacePos.IsReachable);

			Click(Sawmill.transform.position);
			// The click is refused: gold stays at 30, the sawmill does not become a work target,
			// and the bandit's sprite is tinted.
			Assert.Equal(30, CLevelController.Instance.GetInventoryObjectCount(Gold));
			Assert.False(Sawmill.IsWorkTarget);
			Assert.NotEqual(Color.white, enemy.GetComponentInChildren<SpriteRenderer>().color);

			Click(enemy.transform.position);
			Engine.Run(3f);
			// Assert.False on an Object uses its bool conversion, which is false once the bandit
			// is destroyed.
			Assert.False(enemy);
			Assert.True(Sawmill.PlacePos.IsReachable);
			Click(Sawmill.transform.position);
			Assert.True(Sawmill.IsWorkTarget);
		}

		[Fact]
		public void NoBanditWhileTheRoadIsDangerous()
		{
			InteractableObject danger = null;
			StartLevel(() => danger = Camp(true));
			// During the first 2 s the rock's danger keeps the camp from sending anyone; once
			// DangerWeight drops to 0, 4.2 s more bring exactly one bandit.
			Engine.Run(2f);
			Assert.Empty(Object.FindObjectsOfType<Enemy>());
			danger.DangerWeight = 0;
			Engine.Run(4.2f);
			Assert.Single(Object.FindObjectsOfType<Enemy>());
		}

		[Fact]
		public void FollowersStopWithinTheirDistance()
		{
			People walker = null;
			FollowingEnemy1 first = null;
			FollowingEnemy second = null;
			StartLevel(() =>
			{
				walker = new GameObject("walker").AddComponent<People>();
				walker.transform.position = new Vector3(3, -2);
				first = Follower<FollowingEnemy1>(-1);
				// The first follower gets its target and speed through fields before the start;
				// the second is sent by StartFollow afterwards.
				SetField(first, "_target", walker);
				SetField(first, "_speed", 4f);
				second = Follower<FollowingEnemy>(3.6f);
			});
			second.StartFollow(walker);
			Engine.Run(1.5f);
			// Starting 4 units away (first, at x -1) and 0.6 units away (second, at x 3.6) from
			// the walker at x 3 on the same row, both must stop 0.15 to 0.2 away within 1.5 s.
			foreach (People follower in new People[] { first, second })
			{
				float distance = (walker.transform.position - follower.transform.position).magnitude;
				Assert.InRange(distance, 0.15f, 0.2f);
				Assert.False(follower.isMoving);
			}
			Assert.Equal(1, first.GetComponent<InteractableObject>().DangerWeight);

			// Defeated beside the walker, the second goes off to the road point by the sawmill.
			second.Defeat(Sawmill.transform);
			Engine.Run(2f);
			// The cast to Vector2 drops z, so only x and y must be within 0.01.
			Assert.InRange(((Vector2)(CWaypoints.Instance.GetNearPoint(Sawmill.transform.position).position - second.transform.position)).magnitude, 0, 0.01f);
		}

		/// <summary>
		/// Followers stand at y -2, the walker's row, so distances run along x. As on the bandit,
		/// an Animator goes on the main image.
		/// </summary>
		static T Follower<T>(float x) where T : EnemyStand
		{
			var follower = Building("follower", new Vector3(x, -2));
			follower.mainImage.gameObject.AddComponent<Animator>();
			return follower.gameObject.AddComponent<T>();
		}
	}
}
