/*
 * Extends StopWatch with named marks. A dictionary counts how often each name was marked. A list
 * keeps every mark in call order, paired with the CurrentTimeElapsed ticks at that moment.
 */
using System.Collections.Generic;

public class MarkedStopWatch : StopWatch
{
    #region Properties

    Dictionary<string, int> markDict = new Dictionary<string, int>();
    public Dictionary<string, int> MarkDictionary { get { return markDict; } }

    List<SimplePair<string, long>> simpleMarks = new List<SimplePair<string, long>>();
    public List<SimplePair<string, long>> SimpleMarks { get { return simpleMarks; } }

    #endregion

    #region Methods

    public MarkedStopWatch() : base()
    {
        
    }

    /// <summary>
    /// Registers a name with count 0 so ExistMark reports it before any Mark. An existing name
    /// keeps its count.
    /// </summary>
    public void PreMark(string markName)
    {
        if (!markDict.ContainsKey(markName))
            markDict.Add(markName, 0);
    }

    /// <summary>
    /// Incremets or adds using the Mark Name as a key
    /// </summary>
    /// <param name="markName"></param>
    public void Mark(string markName)
    {
        PreMark(markName);

        // PreMark has just guaranteed the key, so this increment cannot miss.
        markDict[markName]++;

        simpleMarks.Add(new SimplePair<string, long>(markName, CurrentTimeElapsed));
    }

    public bool ExistMark(string markName)
    {
        return markDict.ContainsKey(markName);
    }

    #endregion
}
