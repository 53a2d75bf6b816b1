// The tests share process-wide state (the service locator, the one MariaDB database): run them one at a time.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]
