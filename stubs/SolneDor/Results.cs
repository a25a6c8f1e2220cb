// Stand-in for the maker's base library (SolneDor.Base): error codes, method results and timeouts.
using System;

namespace SolneDor.Base
{
    public enum ErrorCode
    {
        OK = 0,
        Unknown = 1
    }

    /// <summary>
    /// An error, equal to another by its code.
    /// </summary>
    public class Error
    {
        public static readonly Error OK = new Error(ErrorCode.OK);
        public static readonly Error Unknown = new Error(ErrorCode.Unknown);

        public Error(ErrorCode code)
        {
            this.Code = code;
        }

        public ErrorCode Code { get; }

        public static bool operator ==(Error a, Error b) => Equals(a, b);

        public static bool operator !=(Error a, Error b) => !Equals(a, b);

        public override bool Equals(object obj) => obj is Error other && other.Code == this.Code;

        public override int GetHashCode() => (int)this.Code;

        public override string ToString() => this.Code.ToString();
    }

    public class MethodResult<T>
    {
        public MethodResult(Error result, T returnValue)
        {
            this.Result = result;
            this.ReturnValue = returnValue;
        }

        public Error Result { get; }

        public T ReturnValue { get; }
    }

    public class VmsTimeout
    {
        private VmsTimeout(TimeSpan value)
        {
            this.Value = value;
        }

        public static VmsTimeout Default { get; } = FromSeconds(30);

        public TimeSpan Value { get; }

        public static VmsTimeout FromSeconds(int seconds) => new VmsTimeout(TimeSpan.FromSeconds(seconds));
    }
}
