/*
 * An attribute that holds an integer order set by its constructor.
 */
using UnityEngine;
using System;

public class ScriptOrder : Attribute
{
    public int order;

    public ScriptOrder(int order)
    {
        this.order = order;
    }
}
