// Stand-in for the NUnitLite Unity runner: runs the NUnit tests of the assembly that calls it with
// NUnit's own runner API and logs the result to the engine's console.
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;
using NUnit.Framework.Api;
using NUnit.Framework.Interfaces;
using NUnit.Framework.Internal;
using UnityEngine;

public static class NUnitLiteUnityRunner
{
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static void RunTests()
    {
        var runner = new NUnitTestAssemblyRunner(new DefaultTestAssemblyBuilder());
        runner.Load(Assembly.GetCallingAssembly(), new Dictionary<string, object>());
        ITestResult result = runner.Run(TestListener.NULL, TestFilter.Empty);
        foreach (ITestResult test in Leaves(result))
            if (test.ResultState.Status == TestStatus.Failed)
                Debug.LogError(test.FullName + ": " + test.Message);
        Debug.Log(string.Format("Tests run: {0}, passed: {1}, failed: {2}, skipped: {3}",
            result.PassCount + result.FailCount + result.InconclusiveCount, result.PassCount, result.FailCount, result.SkipCount));
    }

    static IEnumerable<ITestResult> Leaves(ITestResult result)
    {
        if (!result.HasChildren)
        {
            yield return result;
            yield break;
        }
        foreach (ITestResult child in result.Children)
            foreach (ITestResult leaf in Leaves(child))
                yield return leaf;
    }
}
