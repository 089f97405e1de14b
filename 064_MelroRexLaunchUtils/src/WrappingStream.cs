using System;
using System.IO;

namespace MelroRex.LaunchUtils
{
    /// <summary>
    /// Passes every call to the stream it wraps; disposing it only lets go of that stream, so a
    /// holder of the wrapper (a decoded bitmap) keeps no reference to the stream's buffer.
    /// </summary>
    public class WrappingStream : Stream
    {
        private Stream _inner;

        public WrappingStream(Stream inner)
        {
            if (inner == null)
            {
                throw new ArgumentNullException("inner");
            }
            _inner = inner;
        }

        public override bool CanRead { get { return _inner != null && _inner.CanRead; } }
        public override bool CanSeek { get { return _inner != null && _inner.CanSeek; } }
        public override bool CanWrite { get { return _inner != null && _inner.CanWrite; } }
        public override long Length { get { return Inner.Length; } }

        public override long Position
        {
            get { return Inner.Position; }
            set { Inner.Position = value; }
        }

        public override void Flush()
        {
            Inner.Flush();
        }

        public override int Read(byte[] buffer, int offset, int count)
        {
            return Inner.Read(buffer, offset, count);
        }

        public override long Seek(long offset, SeekOrigin origin)
        {
            return Inner.Seek(offset, origin);
        }

        public override void SetLength(long value)
        {
            Inner.SetLength(value);
        }

        public override void Write(byte[] buffer, int offset, int count)
        {
            Inner.Write(buffer, offset, count);
        }

        protected override void Dispose(bool disposing)
        {
            _inner = null;
            base.Dispose(disposing);
        }

        private Stream Inner
        {
            get
            {
                if (_inner == null)
                {
                    throw new ObjectDisposedException(GetType().Name);
                }
                return _inner;
            }
        }
    }
}
