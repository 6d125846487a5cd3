/*
 * Asset-stored node that links to zero or more following nodes.
 */
using System.Collections.Generic;
using UnityEngine;

public class NodeObject : ScriptableObject
{
    public List<NodeObject> next;
}
