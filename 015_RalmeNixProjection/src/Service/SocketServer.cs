/*
 * Provides a TCP server base class. StartServer runs an accept loop on its own thread, each
 * accepted socket is tracked in a client list together with its receive buffer, and each received
 * chunk is copied and passed to the overridable OnReciveData. Sending is available as blocking and
 * as asynchronous calls. Errors from every path go to OnServerException, which logs them with the
 * server name and closes the socket for socket errors. CloseSocket is where a client socket is
 * closed and removed from the list.
 */
using System;
using System.Collections;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using RalmeNix.Projection.Model;
using MelroRex.LaunchUtils;

namespace RalmeNix.Projection.Service
{
    public class SocketServer
    {
        private Socket _listener;
        private Thread _th;
        /// <summary>
        /// The accept loop runs while this is true; ShutDownServer clears it.
        /// </summary>
        private bool _bLoop;

        /// <summary>
        /// One StateObject per accepted client; every access locks SyncRoot.
        /// </summary>
        private readonly ArrayList _clientSocketList;
        /// <summary>
        /// Tells the accept loop that the pending accept has completed so it can post the next one.
        /// </summary>
        private readonly ManualResetEvent _allDone;

        //自己的名字用于记录
        private string _serverName ;


        public SocketServer()
        {
            _clientSocketList = new ArrayList();
            _allDone = new ManualResetEvent(false);
            _serverName = "Unknown";
        }



        /// <summary>
        /// 起个名字便于日志观察
        /// </summary>
        /// <param name="name"></param>
        public SocketServer(string name)
        {
            _clientSocketList = new ArrayList();
            _allDone = new ManualResetEvent(false);
            _serverName = name;
        }

        public virtual void StartServer(int port)
        {
           

            // A second call while the thread exists does nothing, so the first call's port stays
            // in use.
            if (_th != null)
                return;

            _bLoop = true;
            _th = new Thread(Start);
            _th.Start(port);
        }

        public virtual void ShutDownServer()
        {
            

            // Closes only the listener and the accept thread; client sockets in the list are left
            // as they are.
            if (_listener != null && _listener.Connected)
            {
                _listener.Shutdown(SocketShutdown.Both);
            }
            if (_listener != null)
                _listener.Close();
            _listener = null;

            _bLoop = false;
            // Joining the current thread with a timeout only waits about 3 ms before the thread
            // check.
            Thread.CurrentThread.Join(3);
            if (_th != null)
            {
                if (_th.IsAlive)
                    _th.Abort();
            }
            _th = null;
        }

        public virtual void OnReciveData(Socket socket, byte[] data)
        {
        }

        /// <summary>
        /// Returns true both when no matching client was found and when one was closed; false only
        /// when shutdown or close threw. The loop breaks right after Remove, so it does not
        /// continue enumerating a changed list.
        /// </summary>
        public bool CloseSocket(Socket s)
        {
            lock (_clientSocketList.SyncRoot)
            {
                foreach (object o in _clientSocketList)
                {
                    StateObject state = o as StateObject;
                    if (state != null && state.WorkSocket == s)
                    {
                        try
                        {
                            if (state.WorkSocket.Connected)
                            {
                                state.WorkSocket.Shutdown(SocketShutdown.Both);
                            }
                            state.WorkSocket.Close();
                            _clientSocketList.Remove(o);
                            break;
                        }
                        catch (Exception e)
                        {
                            OnServerException(state.WorkSocket, e);
                            return false;
                        }
                    }
                }
            }
            return true;
        }


        public bool SyncSend(Socket s, byte[] data)
        {
            try
            {
                s.Send(data);
                return true;
            }
            catch (Exception ex)
            {
                OnServerException(s, ex);
                return false;
            }

        }



        public bool SyncSend(Socket s, string data)
        {
            // ASCII encoding turns any non-ASCII character into '?'; the asynchronous string
            // overload does the same.
            return SyncSend(s, System.Text.Encoding.ASCII.GetBytes(data));
        }

        public void AsyncSend(Socket s, byte[] data)
        {
            try
            {
                s.BeginSend(data, 0, data.Length, 0, AsyncSendCallback, s);
            }
            catch (Exception ex)
            {
                OnServerException(s, ex);

            }
        }


        public void AsyncSend(Socket s, string data)
        {
            AsyncSend(s, Encoding.ASCII.GetBytes(data));
        }



        private void Start(object port)
        {
            IPEndPoint localEndPoint = new IPEndPoint(IPAddress.Any, (int)port);
            // Linger enabled with a zero timeout makes Close drop unsent data and reset the
            // connection at once.
            LingerOption lo = new LingerOption(true, 0);
            _listener = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp)
            {
                LingerState = lo
            };
            try
            {
                _listener.Bind(localEndPoint);
                _listener.Listen(16);
                while (_bLoop)
                {
                    if (_listener != null)
                    {
                        // Reset, BeginAccept, then WaitOne keeps one accept outstanding; the loop
                        // resumes only after AcceptCallback sets the event.
                        _allDone.Reset();
                        _listener.BeginAccept(AcceptCallback, _listener);
                        _allDone.WaitOne();
                    }
                }
            }
            catch (Exception ex)
            {
                OnServerException(_listener, ex);

            }
        }

        // handle incoming connections
        private void AcceptCallback(IAsyncResult ar)
        {
            // Set first, so the loop can post the next accept while this connection is still being
            // set up.
            _allDone.Set();

            Socket listener = (Socket)ar.AsyncState;
            Socket handler = null;
            try
            {
                handler = listener.EndAccept(ar);
            }
            catch (Exception ex)
            {
                //异常退出
                OnServerException(handler, ex);
                return;
            }

            // Create the state object.
            StateObject state = new StateObject
            {
                WorkSocket = handler
            };
             lock (_clientSocketList.SyncRoot)
            {
                _clientSocketList.Add(state);  
            }
            try
            {
                // Each client reads into its own state buffer, 1024 bytes at a time; ReadCallback
                // posts the next read.
                handler.BeginReceive(state.Buffer, 0, 1024, SocketFlags.None, ReadCallback, state);
            }
            catch (Exception ex)
            {
                OnServerException(handler, ex);
                return;
            }
            

        }

        private void ReadCallback(IAsyncResult ar)
        {
            StateObject state = (StateObject)ar.AsyncState;
            Socket handler = state.WorkSocket;



            int readBytes = 0;
            try
            {
                //加入Connented判断
                if (handler.Connected)
                {
                    readBytes = handler.EndReceive(ar);
                }
            }
            catch (Exception ex)
            {
                OnServerException(handler, ex);
                return;

            }

            // Zero bytes means the peer closed the connection, or the socket was already
            // disconnected so EndReceive was skipped; either way the client is closed.
            if (readBytes <= 0)
            {
                CloseSocket(handler);
                return;
            }


            // Copied out because the same buffer is handed to the next receive.
            byte[] imageData = new byte[readBytes];
            Array.Copy(state.Buffer, 0, imageData, 0, readBytes);
            // Called before the next BeginReceive, so chunks from one socket arrive in order and
            // never overlap.
            OnReciveData(state.WorkSocket, imageData);
            try
            {
                if (handler.Connected)
                {
                    handler.BeginReceive(state.Buffer, 0, 1024, SocketFlags.None, ReadCallback, state);
                }

            }
            catch (Exception ex)
            {
                OnServerException(handler, ex);
                return;

            }
        }



        private void AsyncSendCallback(IAsyncResult ar)
        {
            Socket s = (Socket)ar.AsyncState;

            try
            {
                s.EndSend(ar);


            }
            catch (Exception ex)
            {
                OnServerException(s, ex);

            }
        }

        private void OnServerException(Socket socket, Exception exception)
        {
            string exceptionString = "null";
            if (exception != null)
            {
                exceptionString = exception.ToString();
            }
            Log.Write(Log.LogType.todo, "OnServerException", _serverName + "socket服务异常" + exceptionString, string.Empty);
            // Other exception types are only logged, and the socket stays open.
            if (exception is SocketException)
            {
                try
                {
                    CloseSocket(socket);
                }
                catch (Exception ex)
                {
                    IntPtr socketId = (socket == null) ? IntPtr.Zero : socket.Handle;
                    Log.Write(Log.LogType.todo, "OnServerException Err socketId = " + socketId.ToString(), ex.ToString(), string.Empty);
                }

            }
        }
    }
}
