// Stand-in for ScriptHookDotNet and GTA IV: the script host, its game clock and frames, the player and the camera.
using System;

namespace GTA
{
	public abstract class Script
	{
		public int Interval;

		public event EventHandler Tick;

		private int lastTick = Game.Time;

		public Player Player
		{
			get { return Game.LocalPlayer; }
		}

		// True for a thing that is not null, and for a game object only while it is in the world.
		public static bool Exists(object thing)
		{
			if(thing is Ped)
				return World.Peds.Contains((Ped)thing);

			if(thing is Object)
				return World.Objects.Contains((Object)thing);

			return thing != null;
		}

		internal void RunTick()
		{
			if(Game.Time - lastTick < Interval)
				return;

			lastTick = Game.Time;

			if(Tick != null)
				Tick(this, EventArgs.Empty);
		}
	}

	public class Player
	{
		public Ped Character;
	}

	public class Camera
	{
		public Vector3 Direction = new Vector3(0.0f, 1.0f, 0.0f);
	}

	public static class Game
	{
		public static readonly Player LocalPlayer = new Player();

		public static readonly Camera CurrentCamera = new Camera();

		// The game clock in ms: only the host advances it, in RunFrame.
		public static int Time { get; private set; }

		// One frame of the host: the shots that peds were told to fire go off, the clock advances,
		// each script whose Interval has passed is ticked, and the frame's shots end.
		public static void RunFrame(int milliseconds, params Script[] scripts)
		{
			foreach(Ped ped in World.Peds)
				ped.FireOrderedShot();

			Time += milliseconds;

			foreach(Script script in scripts)
				script.RunTick();

			foreach(Ped ped in World.Peds)
				ped.isShooting = false;
		}
	}

	// Reads the game clock, so that nothing has to sleep.
	public class Timer
	{
		private int startTime;

		public bool isRunning;

		public int ElapsedTime
		{
			get { return Game.Time - startTime; }
		}

		public void Start()
		{
			startTime = Game.Time;
			isRunning = true;
		}

		public void Stop()
		{
			isRunning = false;
		}
	}
}
