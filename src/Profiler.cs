/*
 * Accumulates wall-clock timings for numbered code sections, keeping one Stopwatch and one call
 * counter per section in a shared static list. Callers bracket code with startCodeSection and
 * stopCodeSection using the same index. Sections are created lazily, so each new index must be the
 * next free one: starting index 3 while only two sections exist throws. printResults formats every
 * section's totals, and reset zeroes them without removing any section.
 */
using System.Diagnostics;
using System.Collections.Generic;

namespace JelloCar {
    public static class Profiler {
        public static void startCodeSection(int index) {
            // A section is appended only when the index equals the current count; reusing an
            // existing index restarts its stopwatch, which keeps adding to the same total.
            if (CodeSections.Count == index)
                CodeSections.Add(new CodeSection());

            CodeSections[index].start();
        }

        public static void stopCodeSection(int index) {
            CodeSections[index].stop();
        }

        public static string printResults() {
            string printString = "=== ////Profiler RESULTS ===\n";

            for (int x = 0; x < CodeSections.Count; x++) {
                printString += printCodeSection(x);
            }

            printString += "================================\n";

            return printString;
        }

        public static void reset() {
            for (int x = 0; x < CodeSections.Count; x++) {
                CodeSections[x].reset();
            }
        }

        public static string printCodeSection(int index) {
            return "CodeSection " + index + "  AverageMS " + CodeSections[index].AverageMS + "  TotalMS " + CodeSections[index].TotalElapsedMS + "  Called " + CodeSections[index].CallCount + " times\n";
        }


        public static int CodeSectionCount {
            get { return CodeSections.Count; }
        }

        static List<CodeSection> CodeSections = new List<CodeSection>();

        public class CodeSection {
            public CodeSection() {}

            public void start() {
                mStopwatch.Start();
            }

            public void stop() {
                // Stopping adds the interval since the last start to the running total and counts
                // one call.
                mStopwatch.Stop();

                ++mCallCount;
            }

            public void reset() {
                // Stopwatch.Reset both stops the watch and clears its elapsed time, so a section
                // reset mid-measurement no longer runs.
                mStopwatch.Reset();
                mCallCount = 0;
            }

            public long CallCount {
                get { return mCallCount; }
            }

            public long TotalElapsedMS {
                get {
                    return mStopwatch.ElapsedMilliseconds;
                }
            }

            public float AverageMS {
                // Average is the total divided by the number of calls, computed in float: 50 ms
                // over 4 calls gives 12.5, and with zero calls 0/0 yields NaN instead of throwing.
                get { return (float)mStopwatch.ElapsedMilliseconds / mCallCount; }
            }

            Stopwatch mStopwatch = new Stopwatch();

            long mCallCount;
        }
    }
}
