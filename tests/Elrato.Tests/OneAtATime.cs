using Xunit;

// The app's runtime is one per process, as on a device: one action queue that the frame loop runs, one list of
// running activities, one store instance, one set of system services. Tests that drive the app share these, so
// the tests of this assembly run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
