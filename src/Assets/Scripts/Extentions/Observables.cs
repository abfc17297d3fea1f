/*
 * Wraps a value so that setting it raises events. Changing gets the old and new values before the
 * store, and Changed gets the new value after it. Neither fires when the new value counts as equal
 * to the current one. Typed subclasses override the equality test, and the two-parameter variant
 * also passes a fixed owner to every handler. Implicit conversions let a wrapper be read as its
 * plain value.
 */
using System;
using System.Runtime.CompilerServices;
using Assets.Scripts.Extentions.SecureTypes;
using UnityEngine;

namespace Assets.Scripts.Extentions
{
    public class Observable<T>
    {
        public Observable()
        {
            _value = default(T);
        }

        public Observable(T value)
        {
            _value = value;
        }

        public T Value
        {
            get { return _value; }
            set
            {
                // Equal assignments return early, so handlers see only real changes; subclasses
                // decide what counts as equal.
                if (AreValuesEquals(_value, value))
                {
                    return;
                }

                // Fired before the store, so a handler reading Value here still sees the old
                // value.
                Changing.SafeInvoke(_value, value);

                _value = value;

                Changed.SafeInvoke(_value);
            }
        }

        protected virtual bool AreValuesEquals(T a, T b)
        {
            return Equals(a, b);
        }

        public event Action<T, T> Changing;
        public event Action<T> Changed;

        T _value;

        /// <summary>
        /// Reads the field directly without raising events; converting a null observable throws
        /// NullReferenceException.
        /// </summary>
        public static implicit operator T(Observable<T> observable)
        {
            return observable._value;
        }
    }

    public sealed class ObservableSecureInt32 : Observable<SecureInt32>
    {
        public ObservableSecureInt32()
        {
        }

        public ObservableSecureInt32(SecureInt32 value) : base(value)
        {
        }

        /// <summary>
        /// Compares the decoded integers, since two SecureInt32 holding the same number usually
        /// differ in their stored fields.
        /// </summary>
        protected override bool AreValuesEquals(SecureInt32 a, SecureInt32 b)
        {
            return a == b;
        }

        public static implicit operator int(ObservableSecureInt32 observable)
        {
            // Goes through SecureInt32's implicit conversion to int, so the caller gets the
            // decoded number.
            return observable.Value;
        }
    }


    public sealed class ObservableSingle : Observable<float>
    {
        public ObservableSingle()
        {
        }

        public ObservableSingle(float value) : base(value)
        {
        }

        protected override bool AreValuesEquals(float a, float b)
        {
            return a.IsEqual(b);
        }
    }

    public sealed class ObservableVector2 : Observable<Vector2>
    {
        public ObservableVector2()
        {
        }

        public ObservableVector2(Vector2 value) : base(value)
        {
        }

        /// <summary>
        /// Unity's == on Vector2 is approximate, so very small moves don't count as changes and
        /// raise no events.
        /// </summary>
        protected override bool AreValuesEquals(Vector2 a, Vector2 b)
        {
            return a == b;
        }
    }

    public sealed class ObservableVector3 : Observable<Vector3>
    {
        public ObservableVector3()
        {
        }

        public ObservableVector3(Vector3 value) : base(value)
        {
        }

        protected override bool AreValuesEquals(Vector3 a, Vector3 b)
        {
            return a == b;
        }
    }

    public sealed class ObservableQuaternion : Observable<Quaternion>
    {
        public ObservableQuaternion()
        {
        }

        public ObservableQuaternion(Quaternion value) : base(value)
        {
        }

        /// <summary>
        /// Unity's Quaternion == compares through the dot product, so nearly identical rotations
        /// count as equal and raise no events.
        /// </summary>
        protected override bool AreValuesEquals(Quaternion a, Quaternion b)
        {
            return a == b;
        }
    }

    public class Observable<TOwner, TValue>
    {
        public Observable(TOwner owner)
        {
            _owner = owner;
            _value = default(TValue);
        }

        public Observable(TOwner owner, TValue value)
        {
            _owner = owner;
            _value = value;
        }

        /// <summary>
        /// Set once in the constructor and passed as the first argument to every Changing and
        /// Changed handler.
        /// </summary>
        public TOwner Owner
        {
            get { return _owner; }
        }

        public TValue Value
        {
            get { return _value; }
            set
            {
                if (AreValuesEqual(_value, value))
                {
                    return;
                }

                Changing.SafeInvoke(_owner, _value, value);

                _value = value;

                Changed.SafeInvoke(_owner, _value);
            }
        }

        /// <summary>
        /// Unsubscribes callback, assigns, then subscribes it again, so only that handler misses
        /// this Changed event. Changing still fires. Afterwards callback is subscribed even if it
        /// wasn't before.
        /// </summary>
        public void ChangeValueIgnoringCallback(TValue value, Action<TOwner, TValue> callback)
        {
            Changed -= callback;
            Value = value;
            Changed += callback;
        }

        protected virtual bool AreValuesEqual(TValue a, TValue b)
        {
            return Equals(a, b);
        }

        public event Action<TOwner, TValue, TValue> Changing;
        public event Action<TOwner, TValue> Changed;

        readonly TOwner _owner;
        TValue _value;

        public static implicit operator TValue(Observable<TOwner, TValue> observable)
        {
            return observable._value;
        }
    }
}
