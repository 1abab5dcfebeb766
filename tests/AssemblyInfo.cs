using Xunit;

// The store's folder is AppDomain data, shared by every test.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
