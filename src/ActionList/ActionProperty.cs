/*
 * Moves one public property or field of an object from its current value to a target value over a
 * set time. Create<T> finds the member by reflection and wraps it as a ReflectedValue, so
 * properties and fields are read and written the same way. It then checks the types and returns
 * the subclass for T. Each Update adds the elapsed time and, on the first step, captures the start
 * value through Initialize. It then eases the time fraction and has the subclass write the blended
 * value back. Time left over past the end is returned, so an enclosing sequence can pass it on to
 * the next action.
 */
using UnityEngine;
using System;
using System.Reflection;

namespace ActionList
{
    /// <summary>
    /// An action that interpolates an object's properties.
    /// </summary>
    /// <remarks>
    /// Inspired by the qASIK library.
    /// </remarks>
    internal abstract class ActionProperty : IAction
    {
        /// <summary>
        /// Thrown by Create when no member matches the name, when the member's type differs from T,
        /// or when T is not one of the supported types.
        /// </summary>
        public class InvalidPropertyException : Exception
        {
            public InvalidPropertyException(string message)
                : base(message)
            {
            }
        }

        /// <summary>
        /// An interface to make polymorphism possible between fields and properties.
        /// </summary>
        protected interface ReflectedValue
        {
            /// <summary>
            /// Reads the member's current value from the given instance, boxed.
            /// </summary>
            object Get(object on);
            /// <summary>
            /// Writes a boxed value to the member on the given instance. For every action Create
            /// builds, the value is already of ValueType.
            /// </summary>
            void Set(object on, object value);
            /// <summary>
            /// Create compares this with typeof(T) for exact equality, so an int member is rejected
            /// for a float action rather than converted.
            /// </summary>
            Type ValueType { get; }
        }

        /// <summary>
        /// A wrapper around PropertyInfo to allow it to implement ReflectedValue.
        /// </summary>
        protected class ReflectedProperty : ReflectedValue
        {
            private PropertyInfo m_info;

            public ReflectedProperty(PropertyInfo info)
            {
                m_info = info;
            }

            public object Get(object on)
            {
                // The null index array reads a plain, non-indexed property.
                return m_info.GetValue(on, null);
            }

            public void Set(object on, object value)
            {
                m_info.SetValue(on, value, null);
            }

            public Type ValueType
            {
                get { return m_info.PropertyType; }
            }
        }

        /// <summary>
        /// A wrapper around FieldInfo to allow it to implement ReflectedValue.
        /// </summary>
        protected class ReflectedField : ReflectedValue
        {
            private FieldInfo m_info;

            public ReflectedField(FieldInfo info)
            {
                m_info = info;
            }

            public object Get(object on)
            {
                return m_info.GetValue(on);
            }

            public void Set(object on, object value)
            {
                m_info.SetValue(on, value);
            }

            public Type ValueType
            {
                get { return m_info.FieldType; }
            }
        }

        /// <summary>
        /// The object whose member changes; subclasses read and write it through m_targetProperty.
        /// </summary>
        protected object m_target;
        protected ReflectedValue m_targetProperty;
        private float m_duration;
        /// <summary>
        /// Elapsed time, clamped to m_duration once finished. While it is zero, Update treats the
        /// start value as not yet captured.
        /// </summary>
        private float m_timeSoFar;
        private EaseFunction m_easeFunc;

        /// <summary>
        /// Only the nested subclasses call this, after Create has matched the member and value
        /// types.
        /// </summary>
        protected ActionProperty(object target, ReflectedValue targetProperty, float duration, EaseFunction ease)
        {
            m_target = target;
            m_targetProperty = targetProperty;
            m_duration = duration;
            // A null ease falls back to Linear, so Update can always call m_easeFunc.
            if (ease == null)
            {
                m_easeFunc = EaseFunctions.Linear;
            }
            else
            {
                m_easeFunc = ease;
            }
            m_timeSoFar = 0;
        }

        /// <summary>
        /// Uses reflection to create an action for you.
        /// </summary>
        public static ActionProperty Create<T>(object target, string propName, object endVal, float duration, EaseFunction ease = null)
        {
            // A null target fails here with a NullReferenceException before any search.
            Type targetType = target.GetType();
            ReflectedValue target_val = null;
            // Properties are searched first, then fields.

            foreach (PropertyInfo prop in targetType.GetProperties())
            {
                // Names compare case-insensitively, so "Alpha" finds a member named alpha. The
                // first match in reflection order wins.
                if (prop.Name.ToLowerInvariant() == propName.ToLowerInvariant())
                {
                    target_val = new ReflectedProperty(prop);
                    break;
                }
            }

            // Fields are searched only when no property matched, so a property shadows a field
            // whose name differs only by case.
            if (target_val == null)
            {
                foreach (FieldInfo field in targetType.GetFields())
                {
                    if (field.Name.ToLowerInvariant() == propName.ToLowerInvariant())
                    {
                        target_val = new ReflectedField(field);
                        break;
                    }
                }
            }

            if (target_val == null)
            {
                throw new InvalidPropertyException(String.Format("Object of type {0} does not have property {1}.",
                    target.GetType().Name, propName));
            }

            // Exact type equality: a Vector3 member cannot be driven by a Vector2 action.
            if (target_val.ValueType != typeof(T))
            {
                throw new InvalidPropertyException(String.Format("That property is of the wrong type. (Was {0}, expected {1}.",
                    target_val.ValueType.Name, typeof(T).Name));
            }

            // The ActionCollection helpers pass an endVal already of type T. This check covers
            // direct calls such as Create<float> with a boxed double, which would otherwise fail
            // at the unboxing casts below.
            if (endVal.GetType() != typeof(T))
            {
                throw new ArgumentException(String.Format("The value provided for endVal was of the wrong type. (Passed a {0}, try a {1} instead.)",
                    endVal.GetType().Name, typeof(T).Name));
            }

            // T picks the concrete subclass, and each branch unboxes endVal, which the check above
            // has shown to be a T.
            if (typeof(T) == typeof(float))
            {
                return new ActionPropertyFloat((float)endVal, target, target_val, duration, ease);
            }
            else if (typeof(T) == typeof(double))
            {
                return new ActionPropertyDouble((double)endVal, target, target_val, duration, ease);
            }
            else if (typeof(T) == typeof(Vector2))
            {
                return new ActionPropertyVector2((Vector2)endVal, target, target_val, duration, ease);
            }
            else if (typeof(T) == typeof(Vector3))
            {
                return new ActionPropertyVector3((Vector3)endVal, target, target_val, duration, ease);
            }
            else if (typeof(T) == typeof(Vector4))
            {
                return new ActionPropertyVector4((Vector4)endVal, target, target_val, duration, ease);
            }
            else if (typeof(T) == typeof(Color))
            {
                return new ActionPropertyColor((Color)endVal, target, target_val, duration, ease);
            }
            else if (typeof(T) == typeof(Quaternion))
            {
                return new ActionPropertyQuaternion((Quaternion)endVal, target, target_val, duration, ease);
            }

            // Reached for any other T, for example int, after the member and endVal have both
            // matched it.
            throw new InvalidPropertyException("Only floats, doubles, vectors, colors, and quaternions may be manipulated by a property action.");
        }

        /// <summary>
        /// The class that actually implements a float-based action.
        /// </summary>
        private class ActionPropertyFloat : ActionProperty
        {
            private float m_startValue;
            private float m_endValue;

            public ActionPropertyFloat(float endVal, object target, ReflectedValue targetProperty, float duration, EaseFunction ease)
                : base(target, targetProperty, duration, ease)
            {
                m_endValue = endVal;
            }

            protected override void Interpolate(float percentDone)
            {
                // Weighted blend: start 10, end 20 and percentDone 0.25 give 10 * 0.75 + 20 * 0.25
                // = 12.5. This formula does not clamp, so an ease result outside 0..1 would go
                // past the ends.
                float value = m_startValue * (1 - percentDone) + m_endValue * percentDone;
                m_targetProperty.Set(m_target, value); 
            }

            protected override void Initialize()
            {
                // Runs on the first Update, so the start is what the member holds when the action
                // begins to play, not when it was created. The unboxing cast matches because
                // Create checked ValueType.
                m_startValue = (float)m_targetProperty.Get(m_target);
            }
        }

        /// <summary>
        /// The class that actually implements a double-based action.
        /// </summary>
        private class ActionPropertyDouble : ActionProperty
        {
            private double m_startValue;
            private double m_endValue;

            public ActionPropertyDouble(double endVal, object target, ReflectedValue targetProperty, float duration, EaseFunction ease)
                : base(target, targetProperty, duration, ease)
            {
                m_endValue = endVal;
            }

            protected override void Interpolate(float percentDone)
            {
                double value = m_startValue * (1 - percentDone) + m_endValue * percentDone;
                m_targetProperty.Set(m_target, value);
            }

            protected override void Initialize()
            {
                m_startValue = (double)m_targetProperty.Get(m_target);
            }
        }

        /// <summary>
        /// The class that actually implements a Vector2-based action.
        /// </summary>
        private class ActionPropertyVector2 : ActionProperty
        {
            private Vector2 m_startValue;
            private Vector2 m_endValue;

            public ActionPropertyVector2(Vector2 endVal, object target, ReflectedValue targetProperty, float duration, EaseFunction ease)
                : base(target, targetProperty, duration, ease)
            {
                m_endValue = endVal;
            }

            protected override void Interpolate(float percentDone)
            {
                // Unity's Vector2.Lerp clamps percentDone to 0..1 before blending.
                Vector2 value = Vector2.Lerp(m_startValue, m_endValue, percentDone);
                m_targetProperty.Set(m_target, value);
            }

            protected override void Initialize()
            {
                m_startValue = (Vector2)m_targetProperty.Get(m_target);
            }
        }

        /// <summary>
        /// The class that actually implements a Vector3-based action.
        /// </summary>
        private class ActionPropertyVector3 : ActionProperty
        {
            private Vector3 m_startValue;
            private Vector3 m_endValue;

            public ActionPropertyVector3(Vector3 endVal, object target, ReflectedValue targetProperty, float duration, EaseFunction ease)
                : base(target, targetProperty, duration, ease)
            {
                m_endValue = endVal;
            }

            protected override void Interpolate(float percentDone)
            {
                Vector3 value = Vector3.Lerp(m_startValue, m_endValue, percentDone);
                m_targetProperty.Set(m_target, value);
            }

            protected override void Initialize()
            {
                m_startValue = (Vector3)m_targetProperty.Get(m_target);
            }
        }

        /// <summary>
        /// The class that actually implements a Vector4-based action.
        /// </summary>
        private class ActionPropertyVector4 : ActionProperty
        {
            private Vector4 m_startValue;
            private Vector4 m_endValue;

            public ActionPropertyVector4(Vector4 endVal, object target, ReflectedValue targetProperty, float duration, EaseFunction ease)
                : base(target, targetProperty, duration, ease)
            {
                m_endValue = endVal;
            }

            protected override void Interpolate(float percentDone)
            {
                Vector4 value = Vector4.Lerp(m_startValue, m_endValue, percentDone);
                m_targetProperty.Set(m_target, value);
            }

            protected override void Initialize()
            {
                m_startValue = (Vector4)m_targetProperty.Get(m_target);
            }
        }

        /// <summary>
        /// The class that actually implements a Color-based action.
        /// </summary>
        private class ActionPropertyColor : ActionProperty
        {
            private Color m_startValue;
            private Color m_endValue;

            public ActionPropertyColor(Color endVal, object target, ReflectedValue targetProperty, float duration, EaseFunction ease)
                : base(target, targetProperty, duration, ease)
            {
                m_endValue = endVal;
            }

            protected override void Interpolate(float percentDone)
            {
                // Color.Lerp blends each channel, alpha included, with percentDone clamped to
                // 0..1.
                Color value = Color.Lerp(m_startValue, m_endValue, percentDone);
                m_targetProperty.Set(m_target, value);
            }

            protected override void Initialize()
            {
                m_startValue = (Color)m_targetProperty.Get(m_target);
            }
        }

        /// <summary>
        /// The class that actually implements a Quaternion-based action.
        /// </summary>
        private class ActionPropertyQuaternion : ActionProperty
        {
            private Quaternion m_startValue;
            private Quaternion m_endValue;

            public ActionPropertyQuaternion(Quaternion endVal, object target, ReflectedValue targetProperty, float duration, EaseFunction ease)
                : base(target, targetProperty, duration, ease)
            {
                m_endValue = endVal;
            }

            protected override void Interpolate(float percentDone)
            {
                // Spherical interpolation between the two rotations, with percentDone clamped to
                // 0..1 by Unity.
                Quaternion value = Quaternion.Slerp(m_startValue, m_endValue, percentDone);
                m_targetProperty.Set(m_target, value);
            }

            protected override void Initialize()
            {
                m_startValue = (Quaternion)m_targetProperty.Get(m_target);
            }
        }

        /// <summary>
        /// Returns the leftover time: 0 while still running, the surplus past the end on the
        /// finishing step, and the whole Dt if already finished. ActionSequence advances to the
        /// next action only when this is positive, and ActionSet drops a child whenever it is
        /// nonzero.
        /// </summary>
        public float Update(float Dt)
        {
            if (Finished)
            {
                return Dt;
            }
            // The start value is captured on the first step. A first update with Dt of 0 leaves
            // m_timeSoFar at zero, so Initialize runs again on the next step.
            if (m_timeSoFar == 0)
            {
                this.Initialize();
            }
            m_timeSoFar += Dt;
            float timeLeft;
            // Duration 2 with 1.5 elapsed and Dt 1: m_timeSoFar becomes 2.5, timeLeft is 0.5, the
            // time clamps back to 2, and the last write uses a time fraction of 1.
            if (m_timeSoFar >= m_duration)
            {
                timeLeft = m_timeSoFar - m_duration;
                m_timeSoFar = m_duration;
                this.Finished = true;
            }
            else
            {
                timeLeft = 0;
            }

            // Ease functions take and give 0..1. For example, QuadIn at half time gives 0.25
            // progress. A zero duration is done at once.
            float percentDone = m_easeFunc(m_duration > 0 ? m_timeSoFar / m_duration : 1f);
            this.Interpolate(percentDone);

            return timeLeft;
        }

        /// <summary>
        /// Writes with weight 1, bypassing the ease function, so the member lands on endVal
        /// exactly. If Update never ran, the captured start is still its default, but full weight
        /// on the end value makes that irrelevant.
        /// </summary>
        public void Skip()
        {
            if (this.Finished == false)
            {
                this.Interpolate(1f);
            }
            this.Finished = true;
        }

        /// <summary>
        /// Stops without writing anything, leaving the member at whatever the last Update set.
        /// </summary>
        public void Cancel()
        {
            this.Finished = true;
        }

        /// <summary>
        /// Set only by Update, Skip and Cancel. Once it is true, Update hands back all of its Dt
        /// untouched.
        /// </summary>
        public bool Finished
        {
            get;
            private set;
        }

        /// <summary>
        /// Writes the value for eased progress percentDone, where 0 is the captured start and 1 is
        /// the end value.
        /// </summary>
        protected abstract void Interpolate(float percentDone);

        /// <summary>
        /// Reads the member's current value into the subclass's start field before any
        /// interpolation.
        /// </summary>
        protected abstract void Initialize();
    }
}
