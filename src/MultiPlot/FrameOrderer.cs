/*
 * Puts frames into reading order. Frames are first grouped into rows by center Y, using a
 * tolerance taken from their median height. Rows are then ordered by their average Y, top first or
 * bottom first depending on the mode. Each row is emitted left to right by center X.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace TeldaNo
{
    internal static class FrameOrderer
    {
        public static List<FrameInfo> Order(IEnumerable<FrameInfo> frames, PlotOrderMode orderMode)
        {
            // A null input gives an empty list. The result is always a new list, never the
            // caller's.
            List<FrameInfo> list = frames?.ToList() ?? new List<FrameInfo>();

            // Returning here also keeps GetRowTolerance from indexing an empty list.
            if (list.Count <= 1)
                return list;

            double tolerance = GetRowTolerance(list);

            // Any mode other than TopToBottomLeftToRight sorts bottom-up. Visiting frames in Y
            // order lets rows grow from one edge.
            List<FrameInfo> sorted =
                orderMode == PlotOrderMode.TopToBottomLeftToRight
                    ? list.OrderByDescending(x => x.CenterY).ThenBy(x => x.CenterX).ToList()
                    : list.OrderBy(x => x.CenterY).ThenBy(x => x.CenterX).ToList();

            List<List<FrameInfo>> rows = new List<List<FrameInfo>>();

            foreach (FrameInfo item in sorted)
            {
                List<FrameInfo> targetRow = null;

                // Joins the first row whose current average Y is within tolerance. The average is
                // recomputed on each check because it shifts as frames are added.
                foreach (List<FrameInfo> row in rows)
                {
                    double rowCenterY =
                        row.Average(x => x.CenterY);

                    if (Math.Abs(rowCenterY - item.CenterY) <= tolerance)
                    {
                        targetRow = row;
                        break;
                    }
                }

                if (targetRow == null)
                {
                    targetRow = new List<FrameInfo>();
                    rows.Add(targetRow);
                }

                targetRow.Add(item);
            }

            List<List<FrameInfo>> orderedRows =
                orderMode == PlotOrderMode.TopToBottomLeftToRight
                    ? rows.OrderByDescending(
                        x => x.Average(y => y.CenterY)).ToList()
                    : rows.OrderBy(
                        x => x.Average(y => y.CenterY)).ToList();

            List<FrameInfo> result =
                new List<FrameInfo>();

            foreach (List<FrameInfo> row in orderedRows)
            {
                result.AddRange(
                    row.OrderBy(x => x.CenterX));
            }

            return result;
        }

        private static double GetRowTolerance(
            IReadOnlyList<FrameInfo> frames)
        {
            // Heights below 1 are raised to 1, so flat frames do not shrink the median.
            List<double> validHeights =
                frames.Select(
                    x => Math.Max(1.0, x.Height))
                .OrderBy(x => x)
                .ToList();

            // For an even count this takes the upper middle value: heights 10, 20, 30, 40 give 30.
            double medianHeight =
                validHeights[validHeights.Count / 2];

            // Heights 10, 20, 40 give a median of 20 and a tolerance of 7. The result never drops
            // below 1.
            return Math.Max(1.0, medianHeight * 0.35);
        }
    }
}
