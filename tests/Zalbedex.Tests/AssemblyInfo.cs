using Xunit;

// The host stand-in keeps one Rhino document and one Grasshopper canvas, as the host does: tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
