using Xunit;

// The stand-in is one running Tekla Structures with one model and one drawing: tests take turns.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
