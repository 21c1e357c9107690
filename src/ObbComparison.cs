using System.Collections.Generic;

using UnityEngine;
using Vuforia;


/// <summary>
/// Orders word results in reading order by box centre: by x when on the same row, otherwise by y.
/// </summary>
public class ObbComparison : Comparer<WordResult> {
    public override int Compare(WordResult x, WordResult y) {
        var box1 = x.Obb;
        var box2 = y.Obb;

        // If the midpoint of both centres lies within box2's vertical span, the two words count as
        // one row.
        var position = (box1.Center + box2.Center) * 0.5f;

        var box2Min = box2.Center - box2.HalfExtents;
        var box2Max = box2.Center + box2.HalfExtents;

        if(position.y < box2Max.y && position.y > box2Min.y) {
            return CompareX(box1, box2);
        }
        return CompareY(box1, box2);
    }

    private static int CompareX(OrientedBoundingBox box1, OrientedBoundingBox box2) {
        // Never returns 0; equal coordinates give -1.
        return box1.Center.x > box2.Center.x ? 1 : -1;
    }

    private static int CompareY(OrientedBoundingBox box1, OrientedBoundingBox box2) {
        return box1.Center.y > box2.Center.y ? 1 : -1;
    }
}
