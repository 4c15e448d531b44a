using System.Linq;
using Patterns.Modularity;

namespace Systems.Seamless_World
{
	internal static class ModuleListExtensions
	{
		/// <summary>
		/// The first module of the list, or null when it has none.
		/// </summary>
		public static TList FirstOrDefault<TList>(this MonoListModule<TList> list) where TList : class
		{
			return list.Modules.FirstOrDefault();
		}
	}
}
