using Xunit;

// The game keeps its state in statics (the tables, the scenes, the frame loop), as Unity does: one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
