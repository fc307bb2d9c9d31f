// Does ScriptHookDotNet's part: creates the mod's scripts and runs the game's frames on the stand-in.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Fireworks;
using GTA;
using GTA.Native;

namespace Example
{
	public static class Program
	{
		/// <summary>
		/// Builds five peds, fires two player shots, and runs both scripts in 16 ms frames until
		/// the game clock reaches 15000 ms. Each frame is read back only through Function.Calls and
		/// the scripts' static lists. Nothing here clears Function.Calls, so a frame's own calls
		/// are the ones after the count taken before it.
		/// </summary>
		public static void Main()
		{
			// The game's folder, which holds scripts/Explosion.wav.
			Directory.SetCurrentDirectory(AppContext.BaseDirectory);

			Ped player = new Ped(new Vector3(0.0f, 0.0f, 0.0f), PedType.Player, RelationshipGroup.Player);
			Ped inVehicle = new Ped(new Vector3(0.0f, 30.0f, 0.0f), PedType.CivMale, RelationshipGroup.Civillian_Male);
			Ped cop = new Ped(new Vector3(0.0f, -30.0f, 0.0f), PedType.Cop, RelationshipGroup.Cop);

			// The indexer throws KeyNotFoundException for a ped that is not a key, so only peds
			// added here can be printed by name.
			Dictionary< Ped, string > names = new Dictionary< Ped, string >();
			names.Add(player, "player");
			names.Add(new Ped(new Vector3(30.0f, 0.0f, 0.0f), PedType.CivMale, RelationshipGroup.Civillian_Male), "civilian A");
			names.Add(new Ped(new Vector3(-30.0f, 0.0f, 0.0f), PedType.CivFemale, RelationshipGroup.Civillian_Female), "civilian B");
			names.Add(inVehicle, "civilian C in a vehicle");
			names.Add(cop, "cop");

			World.Peds.AddRange(names.Keys);
			inVehicle.InVehicle = true;
			Game.LocalPlayer.Character = player;
			Game.CurrentCamera.Direction = new Vector3(0.0f, 0.5f, 0.866f);

			Script[] scripts = { new Firework1(), new Firework2() };
			// Shot times in ms of game time. Each fires once, on the first frame whose clock has
			// reached it.
			Queue< int > shots = new Queue< int >(new int[] { 1000, 1500 });

			// About 60 frames a second of game time, for 15 s.
			while(Game.Time < 15000)
			{
				// Peek checks only the earliest time. With 16 ms frames the 1000 ms shot goes off
				// at 1008 ms, the first multiple of 16 at or past it.
				if(shots.Count > 0 && Game.Time >= shots.Peek())
				{
					shots.Dequeue();
					player.Weapons.Current = Weapon.Handgun_DesertEagle;
					// RunFrame clears isShooting after the scripts tick, so this shot lasts
					// exactly the next frame.
					player.isShooting = true;
				}

				// The second is taken before the frame, so the status line below prints once each
				// time the clock crosses a whole second.
				int second = Game.Time / 1000;
				int calls = Function.Calls.Count;

				Game.RunFrame(16, scripts);

				var natives = Function.Calls.Skip(calls).ToList();
				// The frame's SET_OBJECT_AS_STEALABLE calls are counted as its launches.
				int launched = natives.Count(c => c.Name == "SET_OBJECT_AS_STEALABLE");

				// Takes the last launched entries of the list as this frame's shooters. With
				// launched at 0, Skip(Count) yields nothing.
				foreach(Ped shooter in Firework1.pedlist.Skip(Firework1.pedlist.Count - launched))
					Console.WriteLine("{0,5} ms: {1} launches a rocket", Game.Time, names[shooter]);

				// A rocket's stars start their trails where it burst.
				foreach(var burst in natives.Where(c => c.Name == "START_PTFX_ON_OBJ").GroupBy(c => ((GTA.Object)c.Args[1]).Position))
					Console.WriteLine("{0,5} ms: a rocket bursts into {1} stars", Game.Time, burst.Count());

				if(Game.Time / 1000 > second)
					Console.WriteLine("{0,5} ms: rockets in flight {1}, stars alive {2}, sounds open {3}, held by Firework2: {4}", Game.Time, Firework1.fwslist.Count, Firework1.fwsexpllist.Count, Firework1.soundslist.Count, string.Join(", ", Firework2.pedlist.Select(p => names[p])));
			}

			// Totals for the whole run, one line per native name.
			foreach(var native in Function.Calls.GroupBy(c => c.Name))
				Console.WriteLine("{0}: {1} calls", native.Key, native.Count());

			// ChangeRelationship writes into this dictionary, so this lists what the scripts set
			// for the cop.
			foreach(var relationship in cop.Relationships)
				Console.WriteLine("the cop to {0}: {1}", relationship.Key, relationship.Value);
		}
	}
}
