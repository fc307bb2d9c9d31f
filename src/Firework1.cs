/*
 * Turns Desert Eagle shots from any ped into fireworks. Each tick it spawns an invisible object
 * per shot as a rocket and keeps its data in parallel static lists that share an index. It
 * launches and trails each rocket, and on impact or timeout plays an explosion sound and replaces
 * the rocket with 30 to 59 star objects tracked in a second set of parallel lists. Stars fly
 * outward and glow in a color derived from the rocket's color code, then shrink and are released
 * when their lifetime ends. A last pass disposes finished sound players with their readers, and
 * all state lives in static fields created lazily on the first tick.
 */
using System;
using System.Collections.Generic;
using GTA;
using GTA.Native;
using NAudio.Wave;

namespace Fireworks
{
	/// <summary>
	/// All behavior runs in OnTick; the constructor only sets the interval and hooks the event.
	/// </summary>
	public class Firework1 : GTA.Script
	{
		/// <summary>
		/// Scratch holder for the rocket spawned on the current shot; each rocket's lasting
		/// reference is in fwslist.
		/// </summary>
		public static GTA.Object FWS;

		/// <summary>
		/// Scratch holder for the star being created; each star's lasting reference is in
		/// fwsexpllist.
		/// </summary>
		public static GTA.Object FWSexpl;

		public static int fwfire = 0;

		/// <summary>
		/// Rockets in flight. fwslist, timerlist, pedlist, statelist and colorlist are parallel, so
		/// index i in each describes the same rocket and every add or remove must touch all five
		/// together.
		/// </summary>
		public static List< GTA.Object > fwslist;

		/// <summary>
		/// Per-rocket stopwatch started at spawn; its ElapsedTime drives launch, trail bursts and
		/// the explosion timeout.
		/// </summary>
		public static List< GTA.Timer > timerlist;

		/// <summary>
		/// Ped that fired each rocket; it decides whether the launch follows the camera (player) or
		/// a point above the ped.
		/// </summary>
		public static List< GTA.Ped > pedlist;

		/// <summary>
		/// Rocket phase: 0 waiting to launch, 1 launched, and any larger value is the timer reading
		/// at the moment it exploded, later compared with the timer to delay the burst.
		/// </summary>
		public static List< int > statelist;

		/// <summary>
		/// Rocket color code 0 to 6; 0 to 3 come from a random pick and 4, 5, 6 are fixed picks.
		/// </summary>
		public static List< int > colorlist;

		/// <summary>
		/// Star color code 0 to 10 derived from the parent rocket: rocket codes 0 to 3 give a
		/// random 0 to 7, and 4, 5, 6 give 8, 9, 10.
		/// </summary>
		public static List< int > colorlist2;

		public static GTA.Vector3 vector;

		/// <summary>
		/// Scratch for the rocket color chosen on the current shot before it is stored in
		/// colorlist.
		/// </summary>
		public static int color;

		public static List< GTA.Timer > timer2list;

		/// <summary>
		/// Stars in flight. fwsexpllist, timer2list, fwsexplonlist, radiuslist, traillist, timelist
		/// and colorlist2 are parallel by index.
		/// </summary>
		public static List< GTA.Object > fwsexpllist;

		/// <summary>
		/// False until the star gets its outward velocity and collision, so that push happens
		/// exactly once.
		/// </summary>
		public static List< bool > fwsexplonlist;

		/// <summary>
		/// Corona size per star, starting at 100 to 133 and shrunk over time.
		/// </summary>
		public static List< float > radiuslist;

		/// <summary>
		/// Handle returned by START_PTFX_ON_OBJ for each star's spark trail, passed to STOP_PTFX on
		/// removal.
		/// </summary>
		public static List< int > traillist;

		/// <summary>
		/// Lifetime in milliseconds per star, drawn from a fixed set of eight values.
		/// </summary>
		public static List< int > timelist;

		/// <summary>
		/// Live explosion sound players; soundslist, explsoundlist and wavelist are parallel, so a
		/// player, its file reader and its channel are disposed together.
		/// </summary>
		public static List <DirectSoundOut> soundslist;

		public static List <WaveFileReader> explsoundlist;

		public static List <WaveChannel32> wavelist;

		public Random random;

		/// <summary>
		/// Scratch for the star color chosen in the burst loop before it is stored in colorlist2.
		/// </summary>
		public int color2;

		/// <summary>
		/// Scratch references for the latest explosion sound; the lasting ones are in the three
		/// sound lists.
		/// </summary>
		public WaveFileReader explsound;

		public DirectSoundOut direct;

		public WaveChannel32 wave;

		public Firework1()
		{
			// Zero interval so OnTick runs with no wait between calls; the timed windows below are
			// tens of milliseconds wide and need frequent ticks to be hit.
			this.Interval = 0;
			base.Tick += new EventHandler(OnTick);
		}

		private void OnTick(object sender, EventArgs e)
		{
			// The static lists start null, so each is created on demand here.
			if(fwslist == null)
				fwslist = new List< GTA.Object >();

			if(timerlist == null)
				timerlist = new List< GTA.Timer >();

			if(pedlist == null)
				pedlist = new List< GTA.Ped >();

			if(statelist == null)
				statelist = new List< int >();

			if(colorlist == null)
				colorlist = new List< int >();

			if(colorlist2 == null)
				colorlist2 = new List< int >();

			if(fwsexpllist == null)
				fwsexpllist = new List< GTA.Object >();

			if(timer2list == null)
				timer2list = new List< GTA.Timer >();

			if(fwsexplonlist == null)
				fwsexplonlist = new List< bool >();

			if(radiuslist == null)
				radiuslist = new List< float >();

			if(traillist == null)
				traillist = new List< int >();

			if(timelist == null)
				timelist = new List< int >();

			if(soundslist == null)
				soundslist = new List< DirectSoundOut >();

			if(explsoundlist == null)
				explsoundlist = new List< WaveFileReader >();

			if(wavelist == null)
				wavelist = new List< WaveChannel32 >();

			if(random == null)
				random = new Random();

			// Keeps the player's Desert Eagle stocked at 1500 rounds whenever another weapon is
			// current.
			if(Exists(Player.Character) && Player.Character.Weapons.Current != GTA.Weapon.Handgun_DesertEagle)
				Player.Character.Weapons.DesertEagle.Ammo = 1500;

			// Every ped firing a Desert Eagle this tick spawns one rocket.
			Ped[] peds = World.GetAllPeds();

			for(int i = 0; i < peds.Length; i++)
			{
				if(peds[i].Weapons.Current == GTA.Weapon.Handgun_DesertEagle && peds[i].isShooting)
				{
					// Spawn point is one unit ahead of and one unit above the shooter.
					Vector3 position = peds[i].GetOffsetPosition(new Vector3(0.0f, 1.0f, 1.0f));

					FWS = World.CreateObject("amb_chocbar", position);

					Timer t = new Timer();

					// Four equally likely outcomes: a random color code 0 to 3, or the fixed codes
					// 4, 5 or 6. Apart from the code, every branch registers the rocket the same
					// way.
					switch(random.Next(4))
					{
						case 0:
							{
								if(Exists(FWS) && FWS != null)
								{
									// The object is hidden so only drawn coronas and effects show,
									// and set to record collisions so
									// HAS_OBJECT_COLLIDED_WITH_ANYTHING can detect impact later.
									Function.Call("SET_OBJECT_AS_STEALABLE", FWS, 1);
									
									FWS.Visible = false;

									Function.Call("SET_OBJECT_RECORDS_COLLISIONS", FWS, 1);

									// The five rocket lists are appended in step, keeping their
									// indices aligned.
									fwslist.Add(FWS);
									t.Start();
									timerlist.Add(t);

									color = random.Next(4);

									colorlist.Add(color);

									pedlist.Add(peds[i]);

									statelist.Add(0);
								}
							}
						break;
						case 1:
							{
								if(Exists(FWS) && FWS != null)
								{
									Function.Call("SET_OBJECT_AS_STEALABLE", FWS, 1);
									
									FWS.Visible = false;

									Function.Call("SET_OBJECT_RECORDS_COLLISIONS", FWS, 1);

									fwslist.Add(FWS);
									t.Start();
									timerlist.Add(t);

									color = 4;

									colorlist.Add(color);

									pedlist.Add(peds[i]);

									statelist.Add(0);
								}
							}
						break;
						case 2:
							{
								if(Exists(FWS) && FWS != null)
								{
									Function.Call("SET_OBJECT_AS_STEALABLE", FWS, 1);
									
									FWS.Visible = false;

									Function.Call("SET_OBJECT_RECORDS_COLLISIONS", FWS, 1);

									fwslist.Add(FWS);
									t.Start();
									timerlist.Add(t);

									color = 5;

									colorlist.Add(color);

									pedlist.Add(peds[i]);

									statelist.Add(0);
								}
							}
						break;
						case 3:
							{
								if(Exists(FWS) && FWS != null)
								{
									Function.Call("SET_OBJECT_AS_STEALABLE", FWS, 1);
									
									FWS.Visible = false;

									Function.Call("SET_OBJECT_RECORDS_COLLISIONS", FWS, 1);

									fwslist.Add(FWS);
									t.Start();
									timerlist.Add(t);

									color = 6;

									colorlist.Add(color);

									pedlist.Add(peds[i]);

									statelist.Add(0);
								}
							}
						break;
					}
				}
			}

			// Rocket pass; it is skipped when any rocket list is empty.
			if(colorlist != null && colorlist.Count != 0 && statelist != null && statelist.Count != 0 && fwslist != null && timerlist != null && fwslist.Count != 0 && timerlist.Count != 0 && pedlist != null && pedlist.Count != 0)
			{
				for(int i = 0; i < fwslist.Count; i++)
				{
					if(Exists(fwslist[i]))
					{
						// A fresh core size of 100 to 126 each tick makes the glow flicker; the
						// colored halo is 50 larger, so 113 gives 163.
						float d = random.Next(100, 127);

						Function.Call("DRAW_CORONA", fwslist[i].Position.X, fwslist[i].Position.Y, fwslist[i].Position.Z, d, 0, 0, 236, 255, 253);

						switch(colorlist[i])
						{
							case 0:
								Function.Call("DRAW_CORONA", fwslist[i].Position.X, fwslist[i].Position.Y, fwslist[i].Position.Z, d + 50.0f, 0, 0, 232, 0, 29);
							break;
							case 1:
								Function.Call("DRAW_CORONA", fwslist[i].Position.X, fwslist[i].Position.Y, fwslist[i].Position.Z, d + 50.0f, 0, 0, 0, 204, 107);
							break;
							case 2:
								Function.Call("DRAW_CORONA", fwslist[i].Position.X, fwslist[i].Position.Y, fwslist[i].Position.Z, d + 50.0f, 0, 0, 47, 182, 255);
							break;
							case 3:
								Function.Call("DRAW_CORONA", fwslist[i].Position.X, fwslist[i].Position.Y, fwslist[i].Position.Z, d + 50.0f, 0, 0, 255, 151, 47);
							break;
							case 4:
								Function.Call("DRAW_CORONA", fwslist[i].Position.X, fwslist[i].Position.Y, fwslist[i].Position.Z, d + 50.0f, 0, 0, 255, 248, 217);
							break;
							case 5:
								Function.Call("DRAW_CORONA", fwslist[i].Position.X, fwslist[i].Position.Y, fwslist[i].Position.Z, d + 50.0f, 0, 0, 230, 0, 0);
							break;
							case 6:
								Function.Call("DRAW_CORONA", fwslist[i].Position.X, fwslist[i].Position.Y, fwslist[i].Position.Z, d + 50.0f, 0, 0, 0, 230, 10);
							break;
						}

						Function.Call("DRAW_LIGHT_WITH_RANGE", fwslist[i].Position.X, fwslist[i].Position.Y, fwslist[i].Position.Z, 136, 255, 243, 5.0f, 50.0f);
					}

					// Launch happens once after 50 ms, since state 0 becomes 1. An NPC's rocket is
					// pushed toward a point 10 ahead and 90 above the ped, the player's along the
					// camera direction, each scaled by 220 to 449.
					if(Exists(fwslist[i]) && timerlist[i].isRunning && timerlist[i].ElapsedTime > 50 && statelist[i] == 0)
					{
						if(Exists(pedlist[i]) && pedlist[i] != Player.Character)
							fwslist[i].ApplyForce((pedlist[i].GetOffsetPosition(new GTA.Vector3(0, 10, 90)) - fwslist[i].Position) * random.Next(220, 450), fwslist[i].Direction);

						if(Exists(pedlist[i]) && pedlist[i] == Player.Character)
							fwslist[i].ApplyForce(Game.CurrentCamera.Direction * random.Next(220, 450), fwslist[i].Direction);

						statelist[i] = 1;
					}

					// Trail bursts fall in five 200 ms windows spaced 300 ms apart (100-300,
					// 400-600, 700-900, 1000-1200, 1300-1500), emitting every tick inside a
					// window; codes 0 to 3 and 5 use one effect, 4 and 6 another.
					if(Exists(fwslist[i]) && timerlist[i].isRunning && timerlist[i].ElapsedTime > 100 && timerlist[i].ElapsedTime < 300)
					{
						if(colorlist[i] < 4 || colorlist[i] == 5)
							Function.Call("TRIGGER_PTFX_ON_OBJ", "muz_shotgun", fwslist[i], 0.0d, 0.0d, 0.0d, 0.0d, 0.0d, 0.0d, 3.0d);

						if(colorlist[i] == 4 || colorlist[i] == 6)
							Function.Call("TRIGGER_PTFX_ON_OBJ", "imp_bullet_metal", fwslist[i], 0.0d, 0.0d, 0.0d, 0.0d, 0.0d, 0.0d, 3.0d);
					}

					if(Exists(fwslist[i]) && timerlist[i].isRunning && timerlist[i].ElapsedTime > 400 && timerlist[i].ElapsedTime < 600)
					{
						if(colorlist[i] < 4 || colorlist[i] == 5)
							Function.Call("TRIGGER_PTFX_ON_OBJ", "muz_shotgun", fwslist[i], 0.0d, 0.0d, 0.0d, 0.0d, 0.0d, 0.0d, 3.0d);

						if(colorlist[i] == 4 || colorlist[i] == 6)
							Function.Call("TRIGGER_PTFX_ON_OBJ", "imp_bullet_metal", fwslist[i], 0.0d, 0.0d, 0.0d, 0.0d, 0.0d, 0.0d, 3.0d);
					}

					if(Exists(fwslist[i]) && timerlist[i].isRunning && timerlist[i].ElapsedTime > 700 && timerlist[i].ElapsedTime < 900)
					{
						if(colorlist[i] < 4 || colorlist[i] == 5)
							Function.Call("TRIGGER_PTFX_ON_OBJ", "muz_shotgun", fwslist[i], 0.0d, 0.0d, 0.0d, 0.0d, 0.0d, 0.0d, 3.0d);

						if(colorlist[i] == 4 || colorlist[i] == 6)
							Function.Call("TRIGGER_PTFX_ON_OBJ", "imp_bullet_metal", fwslist[i], 0.0d, 0.0d, 0.0d, 0.0d, 0.0d, 0.0d, 3.0d);
					}

					if(Exists(fwslist[i]) && timerlist[i].isRunning && timerlist[i].ElapsedTime > 1000 && timerlist[i].ElapsedTime < 1200)
					{
						if(colorlist[i] < 4 || colorlist[i] == 5)
							Function.Call("TRIGGER_PTFX_ON_OBJ", "muz_shotgun", fwslist[i], 0.0d, 0.0d, 0.0d, 0.0d, 0.0d, 0.0d, 3.0d);

						if(colorlist[i] == 4 || colorlist[i] == 6)
							Function.Call("TRIGGER_PTFX_ON_OBJ", "imp_bullet_metal", fwslist[i], 0.0d, 0.0d, 0.0d, 0.0d, 0.0d, 0.0d, 3.0d);
					}

					if(Exists(fwslist[i]) && timerlist[i].isRunning && timerlist[i].ElapsedTime > 1300 && timerlist[i].ElapsedTime < 1500)
					{
						if(colorlist[i] < 4 || colorlist[i] == 5)
							Function.Call("TRIGGER_PTFX_ON_OBJ", "muz_shotgun", fwslist[i], 0.0d, 0.0d, 0.0d, 0.0d, 0.0d, 0.0d, 3.0d);

						if(colorlist[i] == 4 || colorlist[i] == 6)
							Function.Call("TRIGGER_PTFX_ON_OBJ", "imp_bullet_metal", fwslist[i], 0.0d, 0.0d, 0.0d, 0.0d, 0.0d, 0.0d, 3.0d);
					}

					// Explodes on first impact or after 2500 ms of flight.
					if(Exists(fwslist[i]) && statelist[i] == 1)
					{
						if(Function.Call<bool>("HAS_OBJECT_COLLIDED_WITH_ANYTHING", fwslist[i]) || timerlist[i].ElapsedTime > 2500)
						{
							Function.Call("TRIGGER_PTFX", "muz_shotgun", fwslist[i].Position.X, fwslist[i].Position.Y, fwslist[i].Position.Z, 0.0d, 0.0d, 0.0d, 31.0d);

							// Each explosion gets its own reader, channel and player; volume drops
							// by 0.01 per unit of distance from the player, floored at zero, so at
							// 40 units it falls by 0.4.
							explsound = new WaveFileReader("scripts/Explosion.wav");
							wave = new WaveChannel32(explsound);
							direct = new DirectSoundOut();
							wave.Volume = Math.Max(0.0f, wave.Volume - Player.Character.Position.DistanceTo(fwslist[i].Position) * 0.010f);
							direct.Init(wave);
							direct.Play();

							// Kept so the sound pass can dispose them once playback stops.
							soundslist.Add(direct);
							explsoundlist.Add(explsound);
							wavelist.Add(wave);

							// Storing the elapsed time marks the explosion moment; launch needed
							// more than 50 ms, so this value is above 1 and the burst check can
							// tell it apart from states 0 and 1.
							statelist[i] = timerlist[i].ElapsedTime;
						}
					}

					// Burst comes 50 ms after the explosion: a rocket that exploded at 1800 ms
					// bursts on the first tick past 1850.
					if(Exists(fwslist[i]) && timerlist[i].ElapsedTime - statelist[i] > 50 && statelist[i] > 1)
					{
						// Stars are created 150 below the rocket and then moved to the burst
						// point.
						Vector3 below = fwslist[i].Position;

						below.Z += -150.0f;

						Vector3 burst = fwslist[i].Position;

						// The rocket is released to the game and dropped from four lists;
						// colorlist keeps its entry until after the stars are made, because they
						// read colorlist[i].
						fwslist[i].NoLongerNeeded();
						timerlist[i].Stop();

						fwslist.Remove(fwslist[i]);
						timerlist.Remove(timerlist[i]);
						pedlist.RemoveAt(i);
						statelist.RemoveAt(i);

						// 30 to 59 stars per burst.
						int stars = random.Next(30, 60);

						for(int j = 0; j < stars; j++)
						{
							FWSexpl = World.CreateObject("amb_chocbar", below);

							Timer t = new Timer();

							if(Exists(FWSexpl))
							{
								// Collision stays off here and is turned on in the star pass after
								// 10 ms, when the star starts moving.
								FWSexpl.Collision = false;
								FWSexpl.Position = burst;
								FWSexpl.Visible = false;

								Function.Call("SET_OBJECT_RECORDS_COLLISIONS", FWSexpl, 1);

								// The spark trail follows the star; its handle is kept so it can
								// be stopped later.
								int trail = Function.Call<int>("START_PTFX_ON_OBJ", "break_sparks", FWSexpl, 0.0d, 0.0d, 0.0d, 0.0d, 0.0d, 0.0d, 2.0d);

								traillist.Add(trail);

								// Rocket codes 0 to 3 pick any of 0 to 7 per star, so one burst
								// mixes colors; 4, 5, 6 map to 8, 9, 10 for every star.
								if(colorlist[i] < 4)
								{
									color2 = random.Next(8);
								}

								if(colorlist[i] == 4)
								{
									color2 = 8;
								}

								if(colorlist[i] == 5)
								{
									color2 = 9;
								}

								if(colorlist[i] == 6)
								{
									color2 = 10;
								}

								colorlist2.Add(color2);

								t.Start();
								timer2list.Add(t);
								fwsexpllist.Add(FWSexpl);
								fwsexplonlist.Add(false);

								float radius = random.Next(100, 134);

								radiuslist.Add(radius);

								// Lifetime is picked from eight fixed values between 1800 and 3000
								// ms.
								List< int > sec = new List< int > { 1800, 2000, 2200, 2300, 2500, 2600, 2700, 3000 };

								int time = sec[random.Next(sec.Count)];

								timelist.Add(time);
							}
						}

						// Every star has now read it, so the rocket's color entry is removed,
						// bringing colorlist back in line with the other rocket lists.
						colorlist.RemoveAt(i);
					}
				}
			}

			// Star pass; it is skipped when any star list is empty.
			if(timelist != null && timelist.Count != 0 && traillist != null && traillist.Count != 0 && radiuslist != null && radiuslist.Count != 0 && colorlist2 != null && colorlist2.Count != 0 && fwsexplonlist != null && fwsexplonlist.Count != 0 && fwsexpllist != null && fwsexpllist.Count != 0 && timer2list != null && timer2list.Count != 0)
			{
				for(int i = 0; i < fwsexpllist.Count; i++)
				{
					// Drawing happens only while the star is within its lifetime.
					if(Exists(fwsexpllist[i]) && timer2list[i].isRunning && timer2list[i].ElapsedTime < timelist[i])
					{
						fwsexpllist[i].Rotation = fwsexpllist[i].Direction;

						// Codes 0 to 7 draw one colored corona; 8 and 9 draw nothing here and are
						// handled below; 10 draws a corona and, on 3 of 7 random picks, a spark
						// burst near the star.
						switch(colorlist2[i])
						{
							case 0:
								Function.Call("DRAW_CORONA", fwsexpllist[i].Position.X, fwsexpllist[i].Position.Y, fwsexpllist[i].Position.Z, radiuslist[i], 0, 0, 232, 0, 29);
							break;
							case 1:
								Function.Call("DRAW_CORONA", fwsexpllist[i].Position.X, fwsexpllist[i].Position.Y, fwsexpllist[i].Position.Z, radiuslist[i], 0, 0, 0, 225, 62);
							break;
							case 2:
								Function.Call("DRAW_CORONA", fwsexpllist[i].Position.X, fwsexpllist[i].Position.Y, fwsexpllist[i].Position.Z, radiuslist[i], 0, 0, 0, 133, 221);
							break;
							case 3:
								Function.Call("DRAW_CORONA", fwsexpllist[i].Position.X, fwsexpllist[i].Position.Y, fwsexpllist[i].Position.Z, radiuslist[i], 0, 0, 221, 138, 0);
							break;
							case 4:
								Function.Call("DRAW_CORONA", fwsexpllist[i].Position.X, fwsexpllist[i].Position.Y, fwsexpllist[i].Position.Z, radiuslist[i], 0, 0, 221, 17, 0);
							break;
							case 5:
								Function.Call("DRAW_CORONA", fwsexpllist[i].Position.X, fwsexpllist[i].Position.Y, fwsexpllist[i].Position.Z, radiuslist[i], 0, 0, 255, 255, 0);
							break;
							case 6:
								Function.Call("DRAW_CORONA", fwsexpllist[i].Position.X, fwsexpllist[i].Position.Y, fwsexpllist[i].Position.Z, radiuslist[i], 0, 0, 0, 255, 0);
							break;
							case 7:
								Function.Call("DRAW_CORONA", fwsexpllist[i].Position.X, fwsexpllist[i].Position.Y, fwsexpllist[i].Position.Z, radiuslist[i], 0, 0, 255, 0, 0);
							break;
							case 8:
							break;
							case 9:
							break;
							case 10:
								{
									Function.Call("DRAW_CORONA", fwsexpllist[i].Position.X, fwsexpllist[i].Position.Y, fwsexpllist[i].Position.Z, radiuslist[i], 0, 0, 0, 255, 10);

									int x = random.Next(7);

									switch(x)
									{
										case 0:
											break;
										case 1:
											Function.Call("TRIGGER_PTFX", "break_sparks", fwsexpllist[i].Position.Around(2.0f).X, fwsexpllist[i].Position.Around(2.0f).Y, fwsexpllist[i].Position.Around(2.0f).Z, 0.0d, 0.0d, 0.0d, 2.0d);
											break;
										case 2:
											Function.Call("TRIGGER_PTFX", "break_sparks", fwsexpllist[i].Position.Around(3.0f).X, fwsexpllist[i].Position.Around(3.0f).Y, fwsexpllist[i].Position.Around(3.0f).Z, 0.0d, 0.0d, 0.0d, 4.0d);
											break;
										case 3:
											break;
										case 4:
											break;
										case 5:
											Function.Call("TRIGGER_PTFX", "break_sparks", fwsexpllist[i].Position.Around(1.0f).X, fwsexpllist[i].Position.Around(1.0f).Y, fwsexpllist[i].Position.Around(1.0f).Z, 0.0d, 0.0d, 0.0d, 4.0d);
											break;
										case 6:
											break;
									}
								}
							break;
						}

						//Default

						if(colorlist2[i] < 8 || colorlist2[i] == 10)
							Function.Call("DRAW_CORONA", fwsexpllist[i].Position.X, fwsexpllist[i].Position.Y, fwsexpllist[i].Position.Z, radiuslist[i] - 40.0f, 0, 0, 255, 255, 255);
						
						//Multicolored

						if(colorlist2[i] == 8)
						{
							// Code 8 changes every tick: 3 of 6 picks draw the plain core corona
							// and the rest a spark burst, which makes the color flicker.
							int x = random.Next(6);

							switch(x)
							{
								case 0:
									Function.Call("DRAW_CORONA", fwsexpllist[i].Position.X, fwsexpllist[i].Position.Y, fwsexpllist[i].Position.Z, radiuslist[i] - 40.0f, 0, 0, 255, 255, 255);
									break;
								case 1:
									Function.Call("TRIGGER_PTFX", "break_sparks", fwsexpllist[i].Position.Around(2.0f).X, fwsexpllist[i].Position.Around(2.0f).Y, fwsexpllist[i].Position.Around(2.0f).Z, 0.0d, 0.0d, 0.0d, 5.0d);
									break;
								case 2:
									Function.Call("TRIGGER_PTFX", "break_sparks", fwsexpllist[i].Position.Around(3.0f).X, fwsexpllist[i].Position.Around(3.0f).Y, fwsexpllist[i].Position.Around(3.0f).Z, 0.0d, 0.0d, 0.0d, 4.0d);
									break;
								case 3:
									Function.Call("DRAW_CORONA", fwsexpllist[i].Position.X, fwsexpllist[i].Position.Y, fwsexpllist[i].Position.Z, radiuslist[i] - 40.0f, 0, 0, 255, 255, 255);
									break;
								case 4:
									Function.Call("DRAW_CORONA", fwsexpllist[i].Position.X, fwsexpllist[i].Position.Y, fwsexpllist[i].Position.Z, radiuslist[i] - 40.0f, 0, 0, 255, 255, 255);
									break;
								case 5:
									Function.Call("TRIGGER_PTFX", "break_sparks", fwsexpllist[i].Position.Around(1.0f).X, fwsexpllist[i].Position.Around(1.0f).Y, fwsexpllist[i].Position.Around(1.0f).Z, 0.0d, 0.0d, 0.0d, 4.0d);
									break;
							}
						}

						//Red

						if(colorlist2[i] == 9)
							Function.Call("DRAW_CORONA", fwsexpllist[i].Position.X, fwsexpllist[i].Position.Y, fwsexpllist[i].Position.Z, radiuslist[i] * 0.3, 0, 0, 200, 200, 200);

						//Random Red
						
						if(colorlist2[i] == 9)
						{
							// On 4 of 5 picks, code 9 draws a corona in one of four close tints;
							// on the fifth it throws sparks.
							int x = random.Next(5);

							switch(x)
							{
								case 0:
									Function.Call("DRAW_CORONA", fwsexpllist[i].Position.X, fwsexpllist[i].Position.Y, fwsexpllist[i].Position.Z, radiuslist[i], 0, 0, 230, 0, 0);
									break;
								case 1:
									Function.Call("DRAW_CORONA", fwsexpllist[i].Position.X, fwsexpllist[i].Position.Y, fwsexpllist[i].Position.Z, radiuslist[i], 0, 0, 240, 0, 0);
									break;
								case 2:
									Function.Call("DRAW_CORONA", fwsexpllist[i].Position.X, fwsexpllist[i].Position.Y, fwsexpllist[i].Position.Z, radiuslist[i], 0, 0, 250, 0, 0);
									break;
								case 3:
									Function.Call("DRAW_CORONA", fwsexpllist[i].Position.X, fwsexpllist[i].Position.Y, fwsexpllist[i].Position.Z, radiuslist[i], 0, 0, 255, 0, 0);
									break;
								case 4:
									Function.Call("TRIGGER_PTFX", "break_sparks", fwsexpllist[i].Position.Around(1.0f).X, fwsexpllist[i].Position.Around(1.0f).Y, fwsexpllist[i].Position.Around(1.0f).Z, 0.0d, 0.0d, 0.0d, 5.0d);
									break;
							}
						}

						//Light

						if(colorlist2[i] < 9)
							Function.Call("DRAW_LIGHT_WITH_RANGE", fwsexpllist[i].Position.X, fwsexpllist[i].Position.Y, fwsexpllist[i].Position.Z, 136, 255, 243, 4.0f, 40.0f);

						// Codes 9 and 10 get their own tinted light with the larger range used by
						// rockets; lower codes share one light.
						if(colorlist2[i] == 9)
							Function.Call("DRAW_LIGHT_WITH_RANGE", fwsexpllist[i].Position.X, fwsexpllist[i].Position.Y, fwsexpllist[i].Position.Z, 255, 0, 0, 5.0f, 50.0f);

						if(colorlist2[i] == 10)
							Function.Call("DRAW_LIGHT_WITH_RANGE", fwsexpllist[i].Position.X, fwsexpllist[i].Position.Y, fwsexpllist[i].Position.Z, 0, 255, 10, 5.0f, 50.0f);
					}

					// Ignition happens once after 10 ms: collision is turned on, the star gets a
					// velocity in a random direction scaled by 4 to 6 plus a small upward lift,
					// and a spark and flash burst fires.
					if(Exists(fwsexpllist[i]) && timer2list[i].isRunning && timer2list[i].ElapsedTime > 10 && !fwsexplonlist[i])
					{
						fwsexpllist[i].Collision = true;

						int x = random.Next(4, 7);

						fwsexpllist[i].Velocity = GTA.Vector3.RandomXYZ() * x + GTA.Vector3.WorldUp * 0.35f;

						fwsexpllist[i].Rotation = fwsexpllist[i].Direction;

						fwsexplonlist[i] = true;

						Function.Call("TRIGGER_PTFX_ON_OBJ", "break_sparks", fwsexpllist[i], 0.0d, 0.0d, 0.0d, 0.0d, 0.0d, 0.0d, 30.0d);

						Function.Call("TRIGGER_PTFX", "muz_shotgun", fwsexpllist[i].Position.X, fwsexpllist[i].Position.Y, fwsexpllist[i].Position.Z, 0.0d, 0.0d, 0.0d, 31.0d);
					}

					// Between 20 and 200 ms an upward push of 0.2 per tick slows the fall.
					if(Exists(fwsexpllist[i]) && timer2list[i].isRunning && timer2list[i].ElapsedTime > 20 && timer2list[i].ElapsedTime < 200 && fwsexplonlist[i])
					{
						fwsexpllist[i].Velocity += GTA.Vector3.WorldUp * 0.2f;

						fwsexpllist[i].Rotation = fwsexpllist[i].Direction;
					}

					// After 200 ms a smaller push of 0.15 per tick continues only while the star
					// has not collided.
					if(Exists(fwsexpllist[i]) && !Function.Call<bool>("HAS_OBJECT_COLLIDED_WITH_ANYTHING", fwsexpllist[i]) && timer2list[i].isRunning && timer2list[i].ElapsedTime > 200 && fwsexplonlist[i])
					{
						fwsexpllist[i].Velocity += GTA.Vector3.WorldUp * 0.15f;

						fwsexpllist[i].Rotation = fwsexpllist[i].Direction;
					}
					
					// Between 1000 and 1350 ms the corona shrinks by 1 per tick down to 40; a
					// radius of 120 reaches 40 after 80 ticks if the window spans that many.
					if(Exists(fwsexpllist[i]) && timer2list[i].isRunning && timer2list[i].ElapsedTime > 1000 && timer2list[i].ElapsedTime < 1350)
					{
						if(radiuslist[i] > 40.0f)
							radiuslist[i] -= 1;
					}

					// In the last 200 ms of its lifetime the corona shrinks further, to no less
					// than 10.
					if(Exists(fwsexpllist[i]) && timer2list[i].isRunning && timer2list[i].ElapsedTime > timelist[i] - 200 && timer2list[i].ElapsedTime < timelist[i])
					{
						if(radiuslist[i] > 10.0f)
							radiuslist[i] -= 1;
					}

					// Past its lifetime the trail is stopped, the object released, and the entry
					// removed from all seven star lists at the same index.
					if(Exists(fwsexpllist[i]) && timer2list[i].isRunning && timer2list[i].ElapsedTime > timelist[i])
					{
						Function.Call("STOP_PTFX", traillist[i]);

						fwsexpllist[i].NoLongerNeeded();
						timer2list[i].Stop();

						fwsexpllist.Remove(fwsexpllist[i]);
						timer2list.Remove(timer2list[i]);
						fwsexplonlist.RemoveAt(i);
						colorlist2.RemoveAt(i);
						radiuslist.RemoveAt(i);
						traillist.RemoveAt(i);
						timelist.RemoveAt(i);
					}
				}
			}

			// Sound pass: each stopped player is disposed together with its reader and channel at
			// the same index.
			if(soundslist != null && soundslist.Count != 0)
			{
				for(int i = 0; i < soundslist.Count; i++)
				{
					if(Exists(soundslist[i]) && soundslist[i].PlaybackState == PlaybackState.Stopped)
					{
						soundslist[i].Stop();
						soundslist[i].Dispose();
						soundslist.Remove(soundslist[i]);
						explsoundlist[i].Dispose();
						explsoundlist.Remove(explsoundlist[i]);
						wavelist[i].Dispose();
						wavelist.Remove(wavelist[i]);
					}
				}
			}
		}
	}
}
