// Stand-in for UnityEngine's script attributes (Unity engine): SerializeField, RequireComponent.
using System;

namespace UnityEngine
{
	[AttributeUsage(AttributeTargets.Field)]
	public sealed class SerializeField : Attribute { }

	// The listed components are added first by AddComponent.
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = true)]
	public sealed class RequireComponent : Attribute
	{
		internal readonly Type[] types;
		public RequireComponent(Type requiredComponent) { types = new[] { requiredComponent }; }
	}
}
