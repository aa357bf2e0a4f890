/*
 * A resolve object that matches any sudden death identifier held in its suddenDeathUsers list.
 */
using System;
using System.Collections.Generic;
using System.Linq;

public class VisualSuddenDeathResolveObject : VisualResolveObject
{
    public List<SuddenDeathIdentifier> suddenDeathUsers;

    public VisualSuddenDeathResolveObject() : base() { }

    public override bool Matches(SuddenDeathIdentifier suddenDeathIdentifier)
    {
        return suddenDeathUsers.Contains(suddenDeathIdentifier);
    }
}
