using Xunit;

// The engine stand-in is one static world (Host): tests that run frames or reset it must not run
// at the same time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
