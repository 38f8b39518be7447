using Xunit;

// The engine's stand-in is one world for the whole program, so the tests take turns.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
