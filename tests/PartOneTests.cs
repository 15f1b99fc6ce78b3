/*
 * Checks that TestInJsScript runs its script tests only when runTests is set: each test adds the
 * component to a new object, steps the engine once and inspects the Log messages captured
 * meanwhile.
 */
using System.Collections.Generic;
using NUnit.Framework;
using UnityEngine;

namespace Game.Tests
{
    // The first part's TestInJsScript runs SomeTestsInJsScripts through the runner at Start.
    public class PartOneTests
    {
        [SetUp]
        public void ResetEngine()
        {
            Engine.Reset();
        }

        static List<string> RunScript(bool runTests)
        {
            return GameDataTests.Logged(LogType.Log, () =>
            {
                var script = new GameObject("tests").AddComponent<TestInJsScript>();
                script.runTests = runTests;
                Engine.Step(0.1f);
            });
        }

        [Test]
        public void RunTestsRunsTheScriptTestsAtStart()
        {
            Assert.That(RunScript(true), Has.Member("Tests run: 1, passed: 1, failed: 0, skipped: 0"));
        }

        [Test]
        public void NoTestsRunUnlessAsked()
        {
            // A summary line starting with "Tests run" here would mean the tests ran although the
            // flag was false.
            Assert.That(RunScript(false), Has.None.StartsWith("Tests run"));
        }
    }
}
