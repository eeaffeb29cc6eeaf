using Xunit;

// The program's code keeps much of its state in statics and singletons: run the tests one by one.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
