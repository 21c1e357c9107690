/*
 * Orders Vuforia word results for reading: words on the same row compare by centre x, other words
 * by centre y ascending.
 */
using System.Collections.Generic;

using UnityEngine;
using Vuforia;


public class ObbComparison : Comparer<WordResult> {
    public override int Compare(WordResult x, WordResult y) {
        var box1 = x.Obb;
        var box2 = y.Obb;

        // If the midpoint of both centres lies within either box's vertical span, the two words count
        // as one row.
        var position = (box1.Center + box2.Center) * 0.5f;

        var box2Min = box2.Center - box2.HalfExtents;
        var box2Max = box2.Center + box2.HalfExtents;
        var box1Min = box1.Center - box1.HalfExtents;
        var box1Max = box1.Center + box1.HalfExtents;

        // Example: centres at y 10 and 30, both half-height 5, give midpoint 20, outside 5..15 and
        // 25..35, so y decides and the first word sorts first.
        if((position.y < box2Max.y && position.y > box2Min.y) || (position.y < box1Max.y && position.y > box1Min.y)) {
            return CompareX(box1, box2);
        }
        return CompareY(box1, box2);
    }

    private static int CompareX(OrientedBoundingBox box1, OrientedBoundingBox box2) {
        return box1.Center.x.CompareTo(box2.Center.x);
    }

    private static int CompareY(OrientedBoundingBox box1, OrientedBoundingBox box2) {
        return box1.Center.y.CompareTo(box2.Center.y);
    }
}
