using Xunit;

// Test classes run one after another: under Mono, several threads loading assembly references at once can crash or
// hang the test host.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
