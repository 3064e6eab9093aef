using Xunit;

// The engine stand-in is one global state, as the engine is: tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
