/*
 * Once a second, this script makes cops respect civilians and the player, makes civilian peds
 * companions of each other and the player, and sends up to two idle civilians on foot to shoot a
 * Desert Eagle into the sky. pedlist and timerlist are parallel: each chosen shooter is added
 * together with a started timer at the same index. When a shooter's timer passes 10000, the ped is
 * released from mission status and both entries are removed. Dead or vanished cops are dropped
 * from coplist so it only tracks live cops.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GTA;
using GTA.Native;
using NAudio.Wave;
namespace Fireworks
{
    public class Firework2 : Script
    {
        public Random random = new Random();
                
        public static Vector3 vs;
        public static List<Ped> pedlist;
        public static List<Ped> coplist;
        /// <summary>
        /// Index i of timerlist times the shooter at index i of pedlist, so the two lists must be
        /// added to and removed from together.
        /// </summary>
        public static List<Timer> timerlist;
        public static int ii;
        /// <summary>
        /// Caps how many peds may be shooting at once; OnTick resets it to 2 on every tick.
        /// </summary>
        private int allpedfwsnumber;
        public Firework2()
        {
            // OnTick runs once every 1000 milliseconds.
            this.Interval = 1000;
            this.Tick += new EventHandler(this.OnTick);
        }
        private void OnTick(object sender, EventArgs e)
        {
            // The static lists are created on the first tick and kept across later ticks.
            if (timerlist== null ) timerlist = new List<Timer>();
            if (pedlist == null ) pedlist = new List<Ped>();
            if (coplist == null ) coplist = new List<Ped>();
            allpedfwsnumber = 2;
            foreach (Ped target in World.GetAllPeds())
            {
                if (!Exists(target)){continue;}
                if ( Exists(target) && !coplist.Contains(target))
                {
                    if (target.PedType == PedType.Cop || target.RelationshipGroup == RelationshipGroup.Cop)
                    {
                    target.ChangeRelationship(RelationshipGroup.Civillian_Male, Relationship.Respect);
                    target.ChangeRelationship(RelationshipGroup.Civillian_Female, Relationship.Respect);
                    target.ChangeRelationship(RelationshipGroup.Player, Relationship.Respect);
                        
                    // A cop is recorded so its relationships are set only once.
                    coplist.Add(target);
                    }
                }
            }
            foreach (Ped ped in World.GetAllPeds())
                {
                    if (!Exists(ped)) { continue; }
                    if (Exists(ped) &&  ped != Player.Character)
                    {
                     if(!Exists(ped)) { continue; }
                     // Passes peds whose group is male or female civilian, or whose type is
                     // CivMale or CivFemale.
                     if (!(ped.RelationshipGroup != RelationshipGroup.Civillian_Male && ped.RelationshipGroup != RelationshipGroup.Civillian_Female && ped.PedType != PedType.CivMale) || ped.PedType == PedType.CivFemale )
                    {
                        ped.ChangeRelationship(RelationshipGroup.Civillian_Male, Relationship.Companion);
                        ped.ChangeRelationship(RelationshipGroup.Civillian_Female, Relationship.Companion);
                        ped.ChangeRelationship(RelationshipGroup.Player, Relationship.Companion);
                        DecisionMaker des = DecisionMaker.LoadCombat(DecisionMaker.CombatTemplate.RandomAttackRange);
                        des.ApplyTo(ped);
                        des.Dispose();
                        // With two shooters already in pedlist, no new ped is picked this tick.
                        if (pedlist!= null && pedlist.Count < allpedfwsnumber &&  !pedlist.Contains(ped)  && !ped.isShooting  &&  !ped.isRequiredForMission && !ped.isInVehicle() )  {                 
                         ped.Weapons.DesertEagle.Ammo = 2;
                         // The ped is marked as required for mission until its timer runs out, and
                         // this flag also keeps it from being picked again.
                         ped.isRequiredForMission  = true;
                         pedlist.Add(ped);
                         vs =  ped.Position.Around(10f);
                         // The target is the point Around(10f) returns near the ped, raised 70
                         // units, so the shots go upward.
                         vs.Z += 70;


                         Function.Call("TASK_SHOOT_AT_COORD",ped,vs.X,vs.Y,vs.Z,10000,5);                     
                         Timer t = new Timer();                    
                         t.Start();
                         timerlist.Add(t);                                
                        }
                    }
                    }
                }  
            if (pedlist != null )  {
              
               for( ii = 0; ii < pedlist.Count ;ii++)
               {
                   // The 10000 limit matches the duration passed to TASK_SHOOT_AT_COORD.
                   if (pedlist != null &&  pedlist.Count != 0 && pedlist.Contains(pedlist[ii]) &&  timerlist.Count != 0 && timerlist.Contains(timerlist[ii]) && timerlist[ii].isRunning && timerlist[ii].ElapsedTime > 10000 ) {
               if(Exists(pedlist[ii]) && pedlist[ii] != null) pedlist[ii].isRequiredForMission = false;
               pedlist.Remove(pedlist[ii]);
               timerlist[ii].Stop();
               timerlist.Remove(timerlist[ii]);
                   }
                    
               }
            }
             // A cop is removed when it no longer exists or exists but is dead.
             if (coplist != null )  {
             for( int aa = 0; aa < coplist.Count ;aa++)
                   if( coplist != null &&  coplist.Count != 0 && coplist.Contains(coplist[aa])) {
                       if(Exists(coplist[aa]) && coplist[aa] != null && !coplist[aa].isAlive) coplist.Remove(coplist[aa]);
                       else if(!Exists(coplist[aa])) coplist.Remove(coplist[aa]);
                   }
               
             }
                }
            }     
        }
