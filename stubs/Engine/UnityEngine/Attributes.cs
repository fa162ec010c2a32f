// Stand-in for UnityEngine's script attributes (Unity engine): SerializeField, HideInInspector, RequireComponent.
using System;

namespace UnityEngine
{
	[AttributeUsage(AttributeTargets.Field)]
	public sealed class SerializeField : Attribute { }

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class HideInInspector : Attribute { }

	// The listed components are added first by AddComponent.
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = true)]
	public sealed class RequireComponent : Attribute
	{
		internal readonly Type[] types;
		public RequireComponent(Type requiredComponent) { types = new[] { requiredComponent }; }
		public RequireComponent(Type requiredComponent, Type requiredComponent2) { types = new[] { requiredComponent, requiredComponent2 }; }
	}
}
