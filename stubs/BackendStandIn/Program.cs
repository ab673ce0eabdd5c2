// Stand-in for the betting backend and the sign-in service (see README).
// Start: dotnet run --project stubs/BackendStandIn
BackendStandIn.StandIn.Build(args).Run();
