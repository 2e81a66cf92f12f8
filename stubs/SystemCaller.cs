// Stand-in for the platform's ad bridge: it prints each notice asked for, once, and shows no ad.
using System;
using System.Collections.Generic;

public class SystemCaller
{
    public static SystemCaller Instance = new SystemCaller();
    public readonly List<string> notices = new List<string>();

    public void DisplayADNotify(string notice)
    {
        if (notices.Contains(notice))
            return;
        notices.Add(notice);
        Console.WriteLine("ad notice " + notice);
    }
}
