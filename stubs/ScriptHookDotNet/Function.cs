// Stand-in for ScriptHookDotNet and GTA IV: the game's natives. Nothing is drawn: each call is recorded,
// name and arguments, in Calls, where the host and the tests read it.
using System.Collections.Generic;

namespace GTA.Native
{
	public static class Function
	{
		public static readonly List< (string Name, object[] Args) > Calls = new List< (string Name, object[] Args) >();

		private static int lastEffect = 0;

		public static void Call(string name, params object[] args)
		{
			Call< object >(name, args);
		}

		public static T Call< T >(string name, params object[] args)
		{
			// Other natives do nothing here and give default(T), unlike the game, which runs them.
			Calls.Add((name, args));

			object result = default(T);

			switch(name)
			{
				case "HAS_OBJECT_COLLIDED_WITH_ANYTHING":
					result = ((Object)args[0]).Collided;
				break;
				case "START_PTFX_ON_OBJ":
					result = ++lastEffect;
				break;
				case "TASK_SHOOT_AT_COORD":
					((Ped)args[0]).OrderShot();
				break;
			}

			return (T)result;
		}
	}
}
