// Stand-in for ScriptHookDotNet and GTA IV: the world with its peds and objects, with only what the mod's scripts use.
// It has no geometry, no AI and no physics: objects stay where they are put.
using System;
using System.Collections.Generic;

namespace GTA
{
	public enum Weapon
	{
		Unarmed,
		Handgun_DesertEagle
	}

	public enum PedType
	{
		Player,
		CivMale,
		CivFemale,
		Cop
	}

	public enum RelationshipGroup
	{
		Player,
		Civillian_Male,
		Civillian_Female,
		Cop
	}

	public enum Relationship
	{
		Respect,
		Companion
	}

	public static class World
	{
		// The host puts peds in the world here, the player's among them.
		public static readonly List< Ped > Peds = new List< Ped >();

		public static readonly List< Object > Objects = new List< Object >();

		public static Ped[] GetAllPeds()
		{
			return Peds.ToArray();
		}

		public static Object CreateObject(string model, Vector3 position)
		{
			Object o = new Object();
			o.Model = model;
			o.Position = position;
			Objects.Add(o);
			return o;
		}
	}

	public class WeaponInfo
	{
		public int Ammo;
	}

	public class WeaponCollection
	{
		public Weapon Current;

		public WeaponInfo DesertEagle = new WeaponInfo();
	}

	public class Ped
	{
		public Vector3 Position;

		public PedType PedType;

		public RelationshipGroup RelationshipGroup;

		public WeaponCollection Weapons = new WeaponCollection();

		public Dictionary< RelationshipGroup, Relationship > Relationships = new Dictionary< RelationshipGroup, Relationship >();

		public bool isShooting;

		public bool isRequiredForMission;

		public bool isAlive = true;

		public bool InVehicle;

		private bool shotOrdered;

		public Ped(Vector3 position, PedType pedType, RelationshipGroup group)
		{
			Position = position;
			PedType = pedType;
			RelationshipGroup = group;
		}

		public Vector3 GetOffsetPosition(Vector3 offset)
		{
			return Position + offset;
		}

		public void ChangeRelationship(RelationshipGroup group, Relationship relationship)
		{
			Relationships[group] = relationship;
		}

		public bool isInVehicle()
		{
			return InVehicle;
		}

		// TASK_SHOOT_AT_COORD: one shot of the Desert Eagle on the next frame.
		internal void OrderShot()
		{
			shotOrdered = true;
		}

		internal void FireOrderedShot()
		{
			if(shotOrdered && Weapons.DesertEagle.Ammo > 0)
			{
				Weapons.Current = Weapon.Handgun_DesertEagle;
				Weapons.DesertEagle.Ammo--;
				isShooting = true;
			}

			shotOrdered = false;
		}
	}

	public class Object
	{
		public string Model;

		public Vector3 Position;

		public Vector3 Velocity;

		public Vector3 Rotation;

		public bool Visible = true;

		public bool Collision = true;

		// Set by the host or a test: the world has no geometry to collide with.
		public bool Collided;

		// The forward vector of Rotation, in degrees.
		public Vector3 Direction
		{
			get
			{
				double x = Rotation.X * Math.PI / 180.0;
				double z = Rotation.Z * Math.PI / 180.0;

				return new Vector3((float)(-Math.Sin(z) * Math.Cos(x)), (float)(Math.Cos(z) * Math.Cos(x)), (float)Math.Sin(x));
			}
		}

		public void ApplyForce(Vector3 force, Vector3 rotation)
		{
			Velocity += force;
		}

		public void NoLongerNeeded()
		{
			// This stub removes the object from the world at once; in the game it is only released
			// for the game to delete later.
			World.Objects.Remove(this);
		}
	}

	public class DecisionMaker
	{
		public enum CombatTemplate
		{
			RandomAttackRange
		}

		public static DecisionMaker LoadCombat(CombatTemplate template)
		{
			return new DecisionMaker();
		}

		// The stand-in has no AI for it to steer.
		public void ApplyTo(Ped ped)
		{
		}

		public void Dispose()
		{
		}
	}
}
