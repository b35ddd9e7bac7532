/*
 * Records length counters found while parsing and looks them up later by counter id and target id.
 * Add stores one entry for each comma-separated target id, or a single entry with a null target
 * when no target ids are given. GetByteCounter scans the entries in the order they were added and
 * returns the count of the first one that counts bytes and matches both ids. The list is created
 * on the first Add, so a lookup made before any Add returns null.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DeviceFramework.CommonTypes;

namespace DeviceFramework.BinaryParser
{
    public class LengthCounters
    {
        /// <summary>
        /// One stored counter: the counter that produced it, the node it applies to (null when it
        /// covers the counter's own children), the parsed count and the unit that count is in.
        /// </summary>
        private struct LengthCounterTarget
        {
            public string CounterId { get; set; }
            public string TargetId { get; set; }
            public int Count { get; set; }
            public CountType WhatToCount { get; set; }
        }

        private List<LengthCounterTarget> LengthCounterTargets { get; set; }

        /// <summary>
        /// Example: Add("L1", "A, B,,C", CountType.Bytes, 5) stores three entries, for "A", "B" and
        /// "C", each with count 5, because empty pieces are dropped and each piece is trimmed.
        /// Entries are never merged, so adding the same ids twice stores them twice.
        /// </summary>
        public void Add(string counterId, string targetIds, CountType whatToCount, int count)
        {
            if (LengthCounterTargets == null)
            {
                LengthCounterTargets = new List<LengthCounterTarget>();
            }
            if (targetIds != null)
            {
                // Counting for multiple targets
                LengthCounterTargets.AddRange(
                    // Getting a list of target ids
                    targetIds.Split(new[] {","}, StringSplitOptions.RemoveEmptyEntries)
                        // For every targetId we create a counter with the provided name and count
                        .Select(targetId => new LengthCounterTarget()
                        {
                            CounterId = counterId,
                            TargetId = targetId.Trim(),
                            Count = count,
                            WhatToCount = whatToCount
                        }).ToList()
                );
                // Returning here keeps the null-target entry from also being added; a target
                // string made only of commas adds no entry at all.
                return;
            }
            // No target count, counting within the children bytes size only
            LengthCounterTargets.Add(new LengthCounterTarget()
            {
                CounterId = counterId,
                TargetId = null,
                Count = count,
                WhatToCount = whatToCount
            });
        }

        /// <summary>
        /// Entries stored as Elements or HexBytes never match here. A null targetId matches only
        /// entries added without target ids, and when several entries match, the earliest one added
        /// wins.
        /// </summary>
        public int? GetByteCounter(string counterId, string targetId)
        {
            if (LengthCounterTargets != null)
            {
                foreach (var counter in LengthCounterTargets)
                {
                    if (counter.WhatToCount == CountType.Bytes &&
                        counter.CounterId == counterId &&
                        counter.TargetId == targetId)
                    {
                        return counter.Count;
                    }
                }
            }
            return null;
        }
    }
}
