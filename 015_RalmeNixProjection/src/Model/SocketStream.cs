/*
 * Accumulates raw socket bytes and cuts complete framed messages from them. Write appends to a
 * growable buffer, and Read parses one frame from the front: a 4-byte type stored low byte first,
 * a 4-byte size stored high byte first, then size payload bytes. A parsed frame is removed, so the
 * next Read again starts at offset zero. Write, Read and Clear share one lock, and the private
 * helpers assume it is already held.
 */
using System;
using System.Threading;
using MelroRex.LaunchUtils;


namespace RalmeNix.Projection.Model
{
    /// <summary>
    /// socket流
    /// </summary>
    public class SocketStream
    {
        private readonly object _syncBuffer = new object();                      // 为了防止socket流被并发修改的互斥对象
        private byte[] _buffer;
        /// <summary>
        /// _position is the parse cursor used during Read, _length the count of valid bytes,
        /// _capacity the allocated size.
        /// </summary>
        private int _position;
        private int _length;
        private int _capacity;

        /// <summary>
        /// 构造方法
        /// </summary>
        /// <param name="size"></param>
        public SocketStream(int size)
        {
            // Only the minimum allocation size is recorded; no memory is allocated until the first
            // Write.
            _mallocSize = size;
            _buffer = new byte[0];
            _position = 0;
            _length = 0;
            _capacity = 0;
        }

        /// <summary>
        /// 读取int型数据
        /// </summary>
        /// <returns></returns>
        private int ReadInt()
        {
            // The cursor advances before the bounds check; on a short buffer it is clamped to
            // _length and -1 is returned. Bytes combine low byte first, so 05 00 00 00 reads as 5.
            int i = _position += 4;

            if (i > _length)
            {
                _position = _length;
                return -1;
            }

            return _buffer[i - 4] | (_buffer[i - 3] << 8) | (_buffer[i - 2] << 16) | (_buffer[i - 1] << 24);
        }


        /// <summary>
        /// 读取int型数据，小端法
        /// </summary>
        /// <returns></returns>
        private int ReadIntLitterEnd()
        {
            // Same bounds handling as ReadInt, but the first byte is the most significant, so 00
            // 00 01 00 reads as 256.
            int i = _position += 4;

            if (i > _length)
            {
                _position = _length;
                return -1;
            }

            return _buffer[i - 1] | (_buffer[i - 2] << 8) | (_buffer[i - 3] << 16) | (_buffer[i - 4] << 24);
        }

        /// <summary>
        /// 读取byte数据
        /// </summary>
        /// <param name="count"></param>
        /// <returns></returns>
        private byte[] ReadBytes(int count)
        {
            // Returns at most count bytes, fewer if the buffer runs out, and null when none
            // remain; the cursor moves past whatever was copied.
            int index = _length - _position;
            if (index > count)
            {
                index = count;
            }
            if (index <= 0)
            {
                return null;
            }
            var data = new byte[index];
            if (index <= 8)
            {
                while (--index >= 0)
                {
                    data[index] = _buffer[_position + index];
                }
            }
            else
            {
                Buffer.BlockCopy(_buffer, _position, data, 0, index);
            }
            _position += data.Length;
            return data;
        }


        /// <summary>
        /// 确保容量
        /// </summary>
        /// <param name="value"></param>
        private void EnsureCapacity(int value)
        {
            // Growth rule: at least the requested size, never below _mallocSize, plus AddSize when
            // the result is under double the old capacity. With _mallocSize 65536, a first request
            // of 100 allocates 65536; a later request of 70000 at capacity 65536 allocates 70000 +
            // 4096 = 74096.
            if (value <= _capacity)
            {
                return;
            }

            //[DT24975] 对媒体服务器来说要视频Buffer均等分布，让总体内存更加平滑变化
            int newsize = value;
            if (newsize < _mallocSize)
            {
                newsize = _mallocSize;
            }
            if (newsize < _capacity * 2)
            {
                newsize += AddSize;
            }


            var data = new byte[newsize];
            if (_length > 0)
            {
                Buffer.BlockCopy(_buffer, 0, data, 0, _length);
            }
            _buffer = data;
            _capacity = newsize;
        }

        /// <summary>
        /// remove some
        /// </summary>
        /// <param name="count"></param>
        private void Remove(int count)
        {
            // Shifts the unconsumed tail to the front and zeroes the space it vacated; asking to
            // remove more than is held empties the buffer.
            if (_length >= count)
            {
                Buffer.BlockCopy(_buffer, count, _buffer, 0, _length - count);
                _length -= count;
                Array.Clear(_buffer, _length, _capacity - _length);
            }
            else
            {
                _length = 0;
                Array.Clear(_buffer, 0, _capacity);
            }
        }

        /// <summary>
        /// 读取
        /// </summary>
        /// <param name="message"></param>
        /// <param name="restLength"></param>
        /// <returns></returns>
        public bool Read(out SocketMsg message, out int restLength)
        {
            bool retval = false;
            bool lockTaken = false;

            try
            {
                Monitor.Enter(_syncBuffer, ref lockTaken);

                message = null;
                _position = 0;
                // Fewer than 8 bytes means the header is incomplete; false is returned and the
                // bytes wait for the next Write.
                if (_length >= 8)
                {
                    message = new SocketMsg
                    {
                        Type = ReadInt(),
                        Size = ReadIntLitterEnd()
                    };


                    // A size of zero or below is taken as a header-only frame. Example: 01 00 00
                    // 00 00 00 00 03 61 62 63 gives Type 1, Size 3, Content "abc", removes 11
                    // bytes and returns true.
                    if (message.Size <= 0 || message.Size <= _length - _position)
                    {
                        if (message.Size > 0)
                        {
                            message.Content = ReadBytes(message.Size);
                        }

                        Remove(message.Size + 8);
                        retval = true;
                        restLength = _length;
                    }
                    else
                    {
                        // Payload not fully arrived: nothing is removed, message becomes null and
                        // false is returned. A type whose low 16 bits equal 5 with a size above
                        // 1024 is also logged.
                        if ((message.Type & 0xFFFF) == 5)
                        {
                            if (message.Size > 1024)
                            {
                                Log.Write(Log.LogType.High, "SocketStream.Read 控制消息不可能大于1024的长度 msg.type = " + message.Type, "msg.Size = " + message.Size, "");
                            }
                        }

                        message = null;
                    }
                }
            }
            catch (ApplicationException)
            {
                message = null;
            }
            catch (Exception)
            {
                message = null;
            }
            finally
            {
                if (lockTaken)
                {
                    Monitor.Exit(_syncBuffer);
                }
            }

            // restLength reports the bytes still buffered after this call, whether or not a frame
            // was read.
            restLength = _length;
            return retval;
        }

        /// <summary>
        /// 写入
        /// </summary>
        /// <param name="buffer"></param>
        /// <param name="offset"></param>
        /// <param name="count"></param>
        public void Write(byte[] buffer, int offset, int count)
        {
            bool lockTaken = false;

            try
            {
                Monitor.Enter(_syncBuffer, ref lockTaken);

                if (buffer.Length - offset < count)
                {
                    count = buffer.Length - offset;
                }

                EnsureCapacity(_length + count);
                Array.Clear(_buffer, _length, _capacity - _length);
                Buffer.BlockCopy(buffer, offset, _buffer, _length, count);
                _length += count;
            }
            catch (ApplicationException)
            {
            }
            catch (Exception)
            {
            }
            finally
            {
                if (lockTaken)
                {
                    Monitor.Exit(_syncBuffer);
                }
            }
        }

        /// <summary>
        /// 清除缓存
        /// </summary>
        public void Clear()
        {
            lock (_syncBuffer)
            {
                Remove(_length);
            }
        }

        private const int AddSize = 4096;   // 增加时数组长度
        private readonly int _mallocSize;	// 分配时数组长度
    }
}
