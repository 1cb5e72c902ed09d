using Xunit;

// The app runs on one Forms platform per process (Application.Current, the UI loop, the data folder), so tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
