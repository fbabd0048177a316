/*
 * Builds runtime implementations of the overlay's service interfaces by reflection instead of by
 * direct construction. Each public method is a typed wrapper around one shared search. That search
 * walks the types of the assembly holding this class and builds the first one assignable to the
 * requested interface. The logger search excludes IAP.InternalLogger, so a different ILogger is
 * chosen. When no type matches, callers get null rather than an exception.
 */
using System;
using System.Linq;
using System.Reflection;
using IxlaZo.Overlay.Data;
using IxlaZo.Overlay.UI;

namespace IxlaZo.Overlay
{
	public static class AssemblyUtility
	{
		public static IScreenInfo InstantiateScreenInfo()
		{
			return (IScreenInfo) GetNewInstanceOfInterface(typeof(IScreenInfo));
		}

		public static ILocker InstantiateLocker()
		{
			return (ILocker) GetNewInstanceOfInterface(typeof(ILocker));
		}

		public static IIAPDataLoader InstantiateIAPDataLoader()
		{
			return (IIAPDataLoader) GetNewInstanceOfInterface(typeof(IIAPDataLoader));
		}

		public static ILogger InstantiateLogger()
		{
			return (ILogger) GetNewInstanceOfInterface(typeof(ILogger), typeof(IAP.InternalLogger));
		}

		public static ISpriteLoader InstantiateSpriteLoader()
		{
			return (ISpriteLoader) GetNewInstanceOfInterface(typeof(ISpriteLoader));
		}

		public static IUILoader InstanciateUILoader()
		{
			return (IUILoader) GetNewInstanceOfInterface(typeof(IUILoader));
		}

		public static ITimer InstantiateTimer()
		{
			return (ITimer) GetNewInstanceOfInterface(typeof(ITimer));
		}


		/// <summary>
		/// The search follows the order of Assembly.GetTypes, so when several types qualify, the
		/// one listed first wins. The interface type itself is skipped because it is assignable to
		/// itself.
		/// </summary>
		private static object GetNewInstanceOfInterface(Type interfaceType, params Type[] typesToExlude)
		{
			var loggersAssembly = typeof(AssemblyUtility).Assembly;
			var instances = loggersAssembly.GetTypes();
			Type instanceType = null;

			for (int i = 0; i < instances.Length; i++)
			{
				var currentType = instances[i];
				var doesImplementIInterface = interfaceType.IsAssignableFrom(currentType);
				var isNotTheRequestInterface = !interfaceType.Equals(currentType);
				var isNotExluded = !typesToExlude.Contains(currentType);
				if (doesImplementIInterface && isNotTheRequestInterface && isNotExluded)
				{
					instanceType = currentType;
					break;
				}
			}

			if (instanceType == null)
			{
				return null;
			}

			// Activator.CreateInstance uses the public parameterless constructor, so a matching
			// type without one throws here instead of returning null.
			var iLogger = Activator.CreateInstance(instanceType);
			return iLogger;
		} 
	}
}
