// Tests share the game's static state: they run one at a time.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]
