/*
 * Drives Firework1 and Firework2 through Game.RunFrame in 10 ms frames and checks their effects on
 * peds, world objects and the recorded native calls. The constructor empties the world and the
 * call log, nulls both scripts' public static fields, and places the player at the origin with the
 * camera facing +X. Tests change conditions between Run calls, such as shots, positions, colours
 * and collisions. They then read Firework1's static lists or filter Function.Calls by name.
 * Game.Time is never reset, so every timing is relative to the clock when a test begins.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Fireworks;
using GTA;
using GTA.Native;
using Xunit;

namespace Fireworks.Tests
{
	// The scripts keep their state in static fields: each test starts from a fresh world and fresh lists,
	// and the tests of this one class run one after another.
	public class FireworksTests
	{
		private Ped player;

		private Firework1 firework1;

		private Script[] scripts;

		public FireworksTests()
		{
			Directory.SetCurrentDirectory(AppContext.BaseDirectory);
			World.Peds.Clear();
			World.Objects.Clear();
			Function.Calls.Clear();

			// Nulls every public static field of both script classes before the new scripts are
			// created below, so no list or sound carries over from an earlier test.
			foreach(FieldInfo field in typeof(Firework1).GetFields(BindingFlags.Public | BindingFlags.Static).Concat(typeof(Firework2).GetFields(BindingFlags.Public | BindingFlags.Static)))
				field.SetValue(null, null);

			player = AddPed(0.0f, 0.0f, PedType.Player, RelationshipGroup.Player);
			Game.LocalPlayer.Character = player;
			// Facing +X makes the player's rocket push expected along X only.
			Game.CurrentCamera.Direction = new Vector3(1.0f, 0.0f, 0.0f);
			firework1 = new Firework1();
			scripts = new Script[] { firework1, new Firework2() };
		}

		/// <summary>
		/// The ped must be in World.Peds for Script.Exists to count it and for RunFrame to reach
		/// it.
		/// </summary>
		private static Ped AddPed(float x, float y, PedType type, RelationshipGroup group)
		{
			Ped ped = new Ped(new Vector3(x, y, 0.0f), type, group);
			World.Peds.Add(ped);
			return ped;
		}

		/// <summary>
		/// Lasts one frame, because RunFrame sets isShooting back to false after the scripts tick.
		/// </summary>
		private static void Shoot(Ped ped)
		{
			ped.Weapons.Current = GTA.Weapon.Handgun_DesertEagle;
			ped.isShooting = true;
		}

		/// <summary>
		/// Runs whole 10 ms frames until at least the given time has passed. A duration that is not
		/// a multiple of 10 rounds up, so Run(15) runs two frames, or 20 ms.
		/// </summary>
		private void Run(int milliseconds)
		{
			for(int end = Game.Time + milliseconds; Game.Time < end; )
				Game.RunFrame(10, scripts);
		}

		/// <summary>
		/// Returns the argument arrays of every recorded call of that name, in call order.
		/// </summary>
		private static List< object[] > Calls(string name)
		{
			return Function.Calls.Where(c => c.Name == name).Select(c => c.Args).ToList();
		}

		[Fact]
		public void PlayerKeeps1500DesertEagleRoundsWhileHoldingAnotherWeapon()
		{
			// After one frame the player holds 1500 rounds. With the Desert Eagle current, a count
			// of 7 is left alone.
			Run(10);
			Assert.Equal(1500, player.Weapons.DesertEagle.Ammo);

			player.Weapons.Current = GTA.Weapon.Handgun_DesertEagle;
			player.Weapons.DesertEagle.Ammo = 7;
			Run(10);
			Assert.Equal(7, player.Weapons.DesertEagle.Ammo);
		}

		[Fact]
		public void ShotLaunchesAnInvisibleRocketThatIsDrawnPushedAndTrailed()
		{
			Ped civilian = AddPed(20.0f, 0.0f, PedType.CivMale, RelationshipGroup.Civillian_Male);
			Shoot(player);
			Shoot(civilian);
			// Both shots fall in the same frame, so two rockets exist, each drawn with two coronas
			// and one light.
			Run(10);

			GTA.Object rocket = Firework1.fwslist[0];
			GTA.Object civilianRocket = Firework1.fwslist[1];
			Assert.Equal(new[] { rocket, civilianRocket }, World.Objects);
			Assert.All(World.Objects, o => Assert.Equal("amb_chocbar", o.Model));
			Assert.All(World.Objects, o => Assert.False(o.Visible));
			Assert.Equal(new Vector3(0.0f, 1.0f, 1.0f), rocket.Position);
			Assert.InRange(Firework1.colorlist[0], 0, 6);
			Assert.Equal(4, Calls("DRAW_CORONA").Count);
			Assert.Equal(2, Calls("DRAW_LIGHT_WITH_RANGE").Count);

			Firework1.colorlist[0] = 4;
			Firework1.colorlist[1] = 5;
			// At 60 ms after launch the rocket is still unpushed. The next frame gives the push.
			Run(50);
			Assert.Equal(default(Vector3), rocket.Velocity);

			Run(10);
			Assert.InRange(rocket.Velocity.X, 220, 449);
			Assert.Equal(new Vector3(rocket.Velocity.X, 0.0f, 0.0f), rocket.Velocity);
			Assert.Equal(0.0f, civilianRocket.Velocity.X);
			Assert.InRange(civilianRocket.Velocity.Y, 9 * 220, 9 * 449);
			// The civilian's push has no X part, and Z to Y is in the ratio 89 to 9, whatever way
			// the camera faces.
			Assert.Equal(civilianRocket.Velocity.Y * 89, civilianRocket.Velocity.Z * 9);

			Run(240);
			List< object[] > trails = Calls("TRIGGER_PTFX_ON_OBJ");
			// Colour 4 trails with imp_bullet_metal and colour 5 with muz_shotgun, each on its own
			// rocket only.
			Assert.Contains(trails, a => a[1] == rocket && (string)a[0] == "imp_bullet_metal");
			Assert.Contains(trails, a => a[1] == civilianRocket && (string)a[0] == "muz_shotgun");
			Assert.DoesNotContain(trails, a => a[1] == rocket && (string)a[0] == "muz_shotgun");

			Function.Calls.Clear();
			Run(90);
			// No trail calls are expected in the 90 ms that follow.
			Assert.Empty(Calls("TRIGGER_PTFX_ON_OBJ"));
		}

		[Fact]
		public void RocketBurstsAfterTwoAndAHalfSecondsIntoStarsOfItsScheme()
		{
			Shoot(player);
			Run(10);
			GTA.Object rocket = Firework1.fwslist[0];
			Firework1.colorlist[0] = 5;

			// The first burst effect comes in the frame after 2510 ms of flight. For colour 5 its
			// eighth argument is 31.0.
			Run(2500);
			Assert.Empty(Calls("TRIGGER_PTFX"));

			Run(10);
			Assert.Contains(Calls("TRIGGER_PTFX"), a => (string)a[0] == "muz_shotgun" && (double)a[7] == 31.0d);

			Run(50);
			// The rocket stays listed for 50 ms after the burst and is then removed from the
			// world. It leaves 30 to 59 stars, each with a break_sparks effect, all with colour 9.
			Assert.Equal(new[] { rocket }, Firework1.fwslist);

			Run(10);
			Assert.Empty(Firework1.fwslist);
			Assert.DoesNotContain(rocket, World.Objects);
			Assert.InRange(Firework1.fwsexpllist.Count, 30, 59);
			Assert.Equal(Firework1.fwsexpllist.Count, Calls("START_PTFX_ON_OBJ").Count(a => (string)a[0] == "break_sparks"));
			Assert.All(Firework1.colorlist2, c => Assert.Equal(9, c));
		}

		[Fact]
		public void StarsAreThrownOutDrawnByColourAndStoppedAtTheEndOfTheirTime()
		{
			Shoot(player);
			Run(10);
			Firework1.colorlist[0] = 5;
			Run(2570);
			List< GTA.Object > stars = new List< GTA.Object >(Firework1.fwsexpllist);
			List< int > trails = new List< int >(Firework1.traillist);

			Run(20);
			// After 20 ms, no two stars share a velocity.
			Assert.Equal(stars.Count, stars.Select(s => s.Velocity).Distinct().Count());

			Function.Calls.Clear();
			Run(10);
			// For colour 5, each star gets one light whose fourth and fifth arguments are 255 and
			// 0.
			Assert.Equal(stars.Count, Calls("DRAW_LIGHT_WITH_RANGE").Count(a => (int)a[3] == 255 && (int)a[4] == 0));

			Run(3100);
			Assert.Empty(Firework1.fwsexpllist);
			Assert.Empty(Firework1.traillist);
			Assert.Empty(World.Objects);
			// Comparing sorted sequences checks that each trail id saw STOP_PTFX exactly once.
			Assert.Equal(trails.OrderBy(t => t), Calls("STOP_PTFX").Select(a => (int)a[0]).OrderBy(t => t));
		}

		[Fact]
		public void ExplosionSoundFadesToSilenceFurtherFromThePlayerAndIsClosedOnceStopped()
		{
			Shoot(player);
			Run(10);
			// The rocket sits at (0, 1, 1), so this puts the player 10 m from the burst, and the
			// volume is expected to be 0.9.
			player.Position = new Vector3(0.0f, 1.0f, 11.0f);
			Run(2510);
			Assert.Equal(0.9f, firework1.wave.Volume, 4);

			// Once the sound is stopped, one frame closes it and empties all three sound lists.
			firework1.direct.Stop();
			Run(10);
			Assert.Empty(Firework1.soundslist);
			Assert.Empty(Firework1.explsoundlist);
			Assert.Empty(Firework1.wavelist);

			player.Position = new Vector3(0.0f, 0.0f, 0.0f);
			Shoot(player);
			Run(10);
			// At 300 m from the burst the volume is expected to be 0.
			player.Position = new Vector3(0.0f, 1.0f, 301.0f);
			Run(2510);
			Assert.Equal(0.0f, firework1.wave.Volume);
		}

		[Fact]
		public void TwoCiviliansAtATimeAreHeldAndShootIntoTheSkyForTenSeconds()
		{
			Ped[] civilians = { AddPed(20.0f, 0.0f, PedType.CivMale, RelationshipGroup.Civillian_Male), AddPed(-20.0f, 0.0f, PedType.CivFemale, RelationshipGroup.Civillian_Female), AddPed(0.0f, 20.0f, PedType.CivMale, RelationshipGroup.Civillian_Male) };
			Run(1000);
			// Of three free civilians, only the first two in World.Peds are held. Each is marked
			// required for mission and given 2 rounds.
			Assert.Equal(civilians.Take(2), Firework2.pedlist);
			Assert.All(Firework2.pedlist, p => Assert.True(p.isRequiredForMission));
			Assert.All(Firework2.pedlist, p => Assert.Equal(2, p.Weapons.DesertEagle.Ammo));
			Assert.False(civilians[2].isRequiredForMission);

			foreach(object[] a in Calls("TASK_SHOOT_AT_COORD"))
			{
				Ped ped = (Ped)a[0];
				Vector3 target = new Vector3((float)a[1], (float)a[2], (float)a[3]);
				// Each shot aims 70 m above the ped and at most 10 m from it across the ground.
				Assert.Equal(ped.Position.Z + 70.0f, target.Z);
				Assert.InRange(ped.Position.DistanceTo(new Vector3(target.X, target.Y, ped.Position.Z)), 0.0f, 10.0f);
			}

			// TASK_SHOOT_AT_COORD orders a shot that fires at the start of the next frame, so the
			// held civilians then appear as rocket shooters.
			Run(10);
			Assert.Equal(civilians.Take(2), Firework1.pedlist);

			Run(10000);
			Assert.Equal(civilians.Take(2), Firework2.pedlist);
			// They are still held after 10 s and were ordered to shoot only once. After one more
			// second the first is released.
			Assert.Equal(2, Calls("TASK_SHOOT_AT_COORD").Count);

			Run(1000);
			Assert.False(civilians[0].isRequiredForMission);
			Assert.DoesNotContain(civilians[0], Firework2.pedlist);
		}

		[Fact]
		public void CopsRespectCiviliansAndThePlayerAndDeadOrGoneCopsLeaveTheList()
		{
			Ped cop = AddPed(0.0f, -20.0f, PedType.Cop, RelationshipGroup.Cop);
			Ped other = AddPed(0.0f, -30.0f, PedType.Cop, RelationshipGroup.Cop);
			Run(1000);
			// Cops are listed in World.Peds order. Each respects both civilian groups and the
			// player, in that key order.
			Assert.Equal(new[] { cop, other }, Firework2.coplist);
			Assert.Equal(new[] { RelationshipGroup.Civillian_Male, RelationshipGroup.Civillian_Female, RelationshipGroup.Player }, cop.Relationships.Keys);
			Assert.All(cop.Relationships.Values, r => Assert.Equal(Relationship.Respect, r));

			cop.isAlive = false;
			World.Peds.Remove(other);
			// Within 3 s, both a dead cop and one removed from the world leave the list.
			Run(3000);
			Assert.Empty(Firework2.coplist);
		}

		[Fact]
		public void RocketThatCollidesExplodesAtOnce()
		{
			Shoot(player);
			Run(100);
			// Setting Collided 100 ms into the flight makes the next frame trigger the burst
			// effect, long before 2.5 s.
			Firework1.fwslist[0].Collided = true;
			Run(10);
			Assert.Single(Calls("TRIGGER_PTFX"));
		}

		[Fact]
		public void CiviliansInAVehicleShootingOrHeldAndThePlayerAreNotPicked()
		{
			// Made a civilian, so only the player's own identity can keep it from being picked.
			player.PedType = PedType.CivMale;
			AddPed(20.0f, 0.0f, PedType.CivMale, RelationshipGroup.Civillian_Male).InVehicle = true;
			AddPed(-20.0f, 0.0f, PedType.CivFemale, RelationshipGroup.Civillian_Female).isRequiredForMission = true;
			Ped shooting = AddPed(0.0f, 20.0f, PedType.CivMale, RelationshipGroup.Civillian_Male);
			Run(990);
			// Set just before the frame that ends at the 1000 ms mark, when civilians are picked
			// in the test above.
			shooting.isShooting = true;
			Run(10);
			Assert.Empty(Firework2.pedlist);
		}

		[Fact]
		public void RocketOfAShooterThatIsGoneIsNotPushedButStillBursts()
		{
			Ped civilian = AddPed(20.0f, 0.0f, PedType.CivMale, RelationshipGroup.Civillian_Male);
			Shoot(civilian);
			Run(10);
			World.Peds.Remove(civilian);
			Run(60);
			// With its shooter gone, the rocket keeps zero velocity but still bursts once in the
			// normal time.
			Assert.Equal(default(Vector3), Firework1.fwslist[0].Velocity);

			Run(2500);
			Assert.Single(Calls("TRIGGER_PTFX"));
		}
	}
}
