// Stand-in for Unity's UnityEngine.Assertions (Assert and AssertionException): a failed check throws.
using System;
using System.Collections.Generic;

namespace UnityEngine.Assertions
{
    public class AssertionException : Exception
    {
        readonly string userMessage;

        public AssertionException(string message, string userMessage) : base(message)
        {
            this.userMessage = userMessage;
        }

        public override string Message
        {
            get { return userMessage == null ? base.Message : base.Message + "\n" + userMessage; }
        }
    }

    /// <summary>
    /// Every check here is always compiled and run, unlike Unity, whose Assert methods are
    /// conditional on UNITY_ASSERTIONS and are removed from builds where that symbol is not
    /// defined.
    /// </summary>
    public static class Assert
    {
        public static bool raiseExceptions = true;

        static void Fail(string what, string message)
        {
            if (raiseExceptions)
            {
                throw new AssertionException(what, message);
            }
            Debug.LogError(message == null ? what : what + "\n" + message);
        }

        public static void IsTrue(bool condition, string message = null)
        {
            if (!condition)
            {
                Fail("Value was False", message);
            }
        }

        public static void IsFalse(bool condition, string message = null)
        {
            if (condition)
            {
                Fail("Value was True", message);
            }
        }

        public static void IsNull(object value, string message = null)
        {
            if (!IsNullValue(value))
            {
                Fail("Value was not Null", message);
            }
        }

        public static void IsNotNull(object value, string message = null)
        {
            if (IsNullValue(value))
            {
                Fail("Value was Null", message);
            }
        }

        public static void AreEqual<T>(T expected, T actual, string message = null)
        {
            if (!Same(expected, actual))
            {
                Fail("Values are not equal.\nExpected: " + expected + " == " + actual, message);
            }
        }

        public static void AreNotEqual<T>(T expected, T actual, string message = null)
        {
            if (Same(expected, actual))
            {
                Fail("Values are equal.\nExpected: " + expected + " != " + actual, message);
            }
        }

        public static void AreApproximatelyEqual(float expected, float actual, float tolerance = 0.00001f, string message = null)
        {
            if (Math.Abs(expected - actual) > tolerance)
            {
                Fail("Values are not close enough.\nExpected: " + expected + " == " + actual, message);
            }
        }

        public static void AreNotApproximatelyEqual(float expected, float actual, float tolerance = 0.00001f, string message = null)
        {
            if (Math.Abs(expected - actual) <= tolerance)
            {
                Fail("Values are close.\nExpected: " + expected + " != " + actual, message);
            }
        }

        // A destroyed Unity object counts as null, as Unity's == says.
        static bool IsNullValue(object value)
        {
            Object o = value as Object;
            return ReferenceEquals(value, null) || (!ReferenceEquals(o, null) && o == null);
        }

        static bool Same<T>(T expected, T actual)
        {
            if (expected is Object || actual is Object)
            {
                return (expected as Object) == (actual as Object);
            }
            return EqualityComparer<T>.Default.Equals(expected, actual);
        }
    }
}
