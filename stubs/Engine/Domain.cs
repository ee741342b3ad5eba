// Stand-in for the engine's domain types that the plug-in implements and uses.
using System;
using System.Threading.Tasks;
using MelveDex.Engine.Domain.BarcodeReader;
using MelveDex.Engine.Domain.EFT;

namespace MelveDex.Engine.Domain
{
    public enum LoggingLevel
    {
        Trace,
        Debug,
        Verbose,
        Info,
        Warning,
        Error,
        Critical
    }
}

namespace MelveDex.Engine.Domain.ExternalAccessoryManagement
{
    public enum ConnectionStatus
    {
        Connected,
        Disconnected,
        NOT_SUPPORTED
    }

    public interface IEAManagement
    {
        /// <summary>
        /// Raised with the new status; the engine subscribes to it.
        /// </summary>
        event EventHandler<ConnectionStatus> ConnectionStatusChanged;

        Task InitAsync();

        Task TerminateAsync();

        IEFT GetEFT();

        IBarcodeReaderService GetBarcodeReaderService();

        Task<ConnectionStatus> GetConnectionStatusAsync();
    }
}

namespace MelveDex.Engine.Domain.BarcodeReader
{
    public delegate void BarcodeEventHandler(string code, BarcodeType type);

    public enum BarcodeType
    {
        Card
    }

    public enum ScanMode
    {
        Manual
    }

    public interface IBarcodeReaderService
    {
        event BarcodeEventHandler BarcodeRead;

        bool IsHardwareBarcodeReader { get; }

        bool ManualScanning { get; }

        bool OverrideScanEvent();

        void SetMode(ScanMode mode);

        void PowerOn();

        void PowerOff();
    }

    public class BarcodeException : Exception
    {
        public enum BRErrorCode
        {
            RequestCouldNotBeProcessed,
            CommunicationError,
            OpenBR
        }

        public BarcodeException(BRErrorCode errorCode, string message) : base(message)
        {
            ErrorCode = errorCode;
        }

        public BRErrorCode ErrorCode { get; }
    }
}

namespace MelveDex.Engine.Domain.EFT
{
    public interface IEFT
    {
    }

    public interface IPED
    {
    }
}
