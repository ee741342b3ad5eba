// Stand-in for the engine's core services that load the plug-in: its log, data access and settings.
using System;
using MelveDex.Engine.Domain;

namespace MelveDex.Engine.Core
{
    public static class Logger
    {
        public static void Log(LoggingLevel level, string message)
        {
            Console.Error.WriteLine(level + ": " + message);
        }
    }

    public interface IDAL
    {
    }

    public class DAL : IDAL
    {
    }

    public interface ISettingsService
    {
    }

    public class SettingsService : ISettingsService
    {
        public SettingsService(string name)
        {
        }
    }
}
