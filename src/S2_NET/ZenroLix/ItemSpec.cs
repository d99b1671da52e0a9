/*
 * One shoppable item: its names and price, how it places, the colour of its icon and how its
 * model is built. Template holds the model that Catalog.BuildTemplates builds once and that
 * Placement copies into the world.
 */
using System;
using UnityEngine;

namespace S2_NET.ZenroLix
{
    internal enum PlaceKind { Ground }

    internal sealed class ItemSpec
    {
        public string Id, Name, Description;
        public PlaceKind Kind;
        public float Price, RotateStep, FitLift;
        public int StackLimit;
        public Color IconColor;
        public Func<GameObject> BuildModel;
        public GameObject Template;
    }
}
