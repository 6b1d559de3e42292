using Xunit;

// Localize, SystemTime and the registry are process-wide: the tests take turns.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
