/*
 * Writes Unity log messages with an extra CPAPI line naming a filter or watch target. Clear does
 * nothing.
 */
using UnityEngine;

public static class ConsoleProDebug 
{
    public static void Clear()
    {
        //Do nothing by default
    }

    public static void LogToFilter(string inLog, string inFilterName)
    {
        Debug.Log(inLog + "\nCPAPI:{\"cmd\":\"Filter\" \"name\":\"" + inFilterName + "\"}");
    }

    public static void Watch(string inName, string inValue)
    {
        Debug.Log(inName + " : " + inValue + "\nCPAPI:{\"cmd\":\"Watch\" \"name\":\"" + inName + "\"}");
    }
}
