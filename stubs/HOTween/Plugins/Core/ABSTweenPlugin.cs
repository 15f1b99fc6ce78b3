// Stand-in for HOTween (Holoville.HOTween.Plugins.Core.ABSTweenPlugin): one tweened property or field of a
// target. Create finds the public property or field by name and picks the plugin for its type; Startup reads
// the start value; Apply writes the value at a share of the change (values outside 0..1 overshoot).
using System;
using System.Reflection;
using UnityEngine;

namespace Holoville.HOTween.Plugins.Core
{
    public abstract class ABSTweenPlugin
    {
        PropertyInfo property;
        FieldInfo field;
        object startVal;
        object endVal;

        internal static ABSTweenPlugin Create(object target, string propName, object endValue)
        {
            PropertyInfo property = null;
            FieldInfo field = null;
            for (Type t = target == null ? null : target.GetType(); t != null && property == null && field == null; t = t.BaseType)
            {
                property = t.GetProperty(propName, BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly);
                if (property != null && (!property.CanRead || !property.CanWrite))
                    property = null;
                if (property == null)
                    field = t.GetField(propName, BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly);
            }
            if (property == null && field == null)
            {
                Debug.LogWarning("HOTween: no public property or field named " + propName + " on " + target);
                return null;
            }
            Type type = property != null ? property.PropertyType : field.FieldType;
            ABSTweenPlugin plugin;
            if (type == typeof(float))
                plugin = new Holoville.HOTween.Plugins.PlugFloat();
            else if (type == typeof(Vector2))
                plugin = new Holoville.HOTween.Plugins.PlugVector2();
            else if (type == typeof(Vector3))
                plugin = new Holoville.HOTween.Plugins.PlugVector3();
            else if (type == typeof(Quaternion))
                plugin = new Holoville.HOTween.Plugins.PlugQuaternion();
            else if (type == typeof(Color))
                plugin = new Holoville.HOTween.Plugins.PlugColor();
            else if (type == typeof(Rect))
                plugin = new Holoville.HOTween.Plugins.PlugRect();
            else
            {
                // Only float, Vector2, Vector3, Quaternion, Color and Rect get a plugin here. Any
                // other type, int and string among them, is logged and left out of the tween,
                // while HOTween itself also has plugins for int and string.
                Debug.LogWarning("HOTween: can't tween " + propName + " of type " + type.Name);
                return null;
            }
            if (endValue != null && !type.IsInstanceOfType(endValue) && endValue is IConvertible && type.IsPrimitive)
                endValue = Convert.ChangeType(endValue, type);
            if (!type.IsInstanceOfType(endValue))
            {
                Debug.LogWarning("HOTween: " + propName + " is a " + type.Name + ", the end value given is " + endValue);
                return null;
            }
            plugin.property = property;
            plugin.field = field;
            plugin.endVal = endValue;
            return plugin;
        }

        internal void Startup(object target)
        {
            startVal = property != null ? property.GetValue(target, null) : field.GetValue(target);
        }

        internal void Apply(object target, float share)
        {
            object value = Interpolate(startVal, endVal, share);
            if (property != null)
                property.SetValue(target, value, null);
            else
                field.SetValue(target, value);
        }

        protected abstract object Interpolate(object start, object end, float share);
    }
}
