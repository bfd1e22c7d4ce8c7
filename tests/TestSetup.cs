// The program's settings, log and archive paths are per process; the tests share them, one at a time.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]
