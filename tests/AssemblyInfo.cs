using Xunit;

// The host keeps one set of windows and commands per process: tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
