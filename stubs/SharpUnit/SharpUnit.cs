// Stand-in for SharpUnit, a small unit-test library for Unity: TestCase (SetUp/TearDown around each
// [UnitTest] method), Assert, and TestCase.Run, which runs the case's [UnitTest] methods and reports the
// failures in a TestResult and in the engine log.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

namespace SharpUnit
{
    [AttributeUsage(AttributeTargets.Method)]
    public class UnitTestAttribute : Attribute
    {
    }

    /// <summary>Thrown by a failed Assert.</summary>
    public class TestException : Exception
    {
        public TestException(string message) : base(message)
        {
        }
    }

    public static class Assert
    {
        public static void True(bool condition, string message)
        {
            if (!condition)
                throw new TestException(message);
        }

        public static void False(bool condition, string message)
        {
            if (condition)
                throw new TestException(message);
        }

        public static void Null(object value)
        {
            if (value != null)
                throw new TestException("Expected null, got " + value);
        }

        public static void NotNull(object value)
        {
            if (value == null)
                throw new TestException("Expected a value, got null");
        }
    }

    public class TestResult
    {
        public int RunCount;

        /// <summary>One entry per failed test: "Class.Method: message".</summary>
        public readonly List<string> Failures = new List<string>();
    }

    public abstract class TestCase
    {
        public virtual void SetUp()
        {
        }

        public virtual void TearDown()
        {
        }

        public TestResult Run()
        {
            var result = new TestResult();
            foreach (MethodInfo method in GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public))
            {
                if (!method.IsDefined(typeof(UnitTestAttribute), true))
                    continue;
                result.RunCount++;
                try
                {
                    SetUp();
                    try
                    {
                        method.Invoke(this, null);
                    }
                    finally
                    {
                        TearDown();
                    }
                }
                catch (Exception e)
                {
                    Exception cause = e is TargetInvocationException && e.InnerException != null ? e.InnerException : e;
                    string failure = GetType().Name + "." + method.Name + ": " + cause.Message;
                    result.Failures.Add(failure);
                    Debug.LogError(failure);
                }
            }
            return result;
        }
    }
}
