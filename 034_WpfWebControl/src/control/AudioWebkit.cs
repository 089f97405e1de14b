/*
 * Connects JSON messages from a WpfWebkit page to a single AudioPlayer. Each incoming message is
 * handed off asynchronously and processed under a static lock. A message with methodName "audio"
 * is dispatched by content.act to start, pause, resume or stop. The same content, with its state
 * filled in, is then sent back under the incoming returnName. Once playback has started, progress
 * and completion callbacks push further "audio" messages with returnName "audio_ret". Dispose
 * shuts the player down and drops the webkit reference, which stops later sends.
 */
using System;
using NorteTra.AiPlayer.AvCore;
using MelroRex.LaunchUtils;
using static CSharpLibAv.Libav;

namespace WpfWebControl.control
{
    /// <summary>
    /// 提供音频播放功能接口给Cef页面使用
    /// </summary>
    public class AudioWebkit:IDisposable
    {
        private WpfWebkit _webkit;
        /// <summary>
        /// The lock object is static, so messages handled by every AudioWebkit instance are
        /// serialized against each other.
        /// </summary>
        private static readonly object _objlocked = new object();

        /// <summary>
        /// Reused across start requests while the requested uri stays the same; replaced when it
        /// differs.
        /// </summary>
        private AudioPlayer _audioPlayer;

        
        public AudioWebkit(WpfWebkit webkit)
        {
            _webkit = webkit;
            _webkit.CefMessageReceivedEvent += Webkit_CefMessageReceivedEvent;
        }

        public void Dispose()
        {
            if(_audioPlayer != null)
                _audioPlayer.ShutDown();
            _audioPlayer = null;
            // With _webkit null, the null checks before every SendCefMessage skip replies from
            // callbacks that are still pending.
            _webkit = null;
        }

        void Webkit_CefMessageReceivedEvent(string jsonStr)
        {
            // Returns at once. The JSON is handled on another thread through the delegate's
            // BeginInvoke, so processing order among messages is decided by the lock rather than
            // by arrival.
            new Action<string>(ProcessCefMessage).BeginInvoke(jsonStr, null, null);
        }

        /// <summary>
        /// 处理cef js消息
        /// </summary>
        /// <param name="jsonStr"></param>
        private void ProcessCefMessage(string jsonStr)
        {
            try
            {
                lock (_objlocked)
                {
                    // Invalid JSON makes the parse throw, which lands in the catch below, so no
                    // reply is sent.
                    var cefMsg = new CefMessage<audioOper>(jsonStr);
                    var methodName = cefMsg.methodName;

                    var returnName = cefMsg.returnName;
                    if (methodName == "audio")
                    {
                        var content = cefMsg.content;
                        // A message with no content gets no reply.
                        if (content == null)
                        {
                            return;
                        }
                        switch (content.act)
                        {
                            case "start":
                                Audio_Start(content);
                                break;
                            case "pause":
                                Audio_Pause(content);
                                break;
                            case "resume":
                                Audio_Resume(content);
                                break;
                            case "stop":
                                Audio_Stop(content);
                                break;
                            default:
                                break;
                        }

                        // Reset discards the parsed message, so the reply carries only methodName,
                        // returnName (when present) and the updated content. For example, act
                        // "pause" with returnName "cb1" comes back under "cb1" with state set to
                        // PlayStatus.Paused's name.
                        cefMsg.Reset();
                        cefMsg.methodName = "audio";
                        // The null check is needed because the returnName setter serializes with
                        // JToken.FromObject, which rejects null.
                        if (returnName != null)
                            cefMsg.returnName = returnName;
                        cefMsg.content = content;
                        var str = cefMsg.ToString();
                        if (_webkit != null)
                        _webkit.SendCefMessage(str);
                    }

                }
            }
            catch (Exception ex)
            {
                // The message box is shown from the background thread, and the error is logged
                // afterwards.
                System.Windows.MessageBox.Show(ex.Message);
                Log.Write(Log.LogType.Error, ex.Message, "AudioWebkit CefMessageReceived", "");
            }
        }

        private void Audio_Stop(audioOper content)
        {
            if (_audioPlayer != null)
            {
                _audioPlayer.Stop();

                // When no player exists, the content's state is returned unchanged.
                content.state = ConvertAudioStateToString(PlayStatus.Stoped);
            }
        }
        private void Audio_Resume(audioOper content)
        {
            if (_audioPlayer != null)
            {
                _audioPlayer.Resume();
                content.state = ConvertAudioStateToString(PlayStatus.Playing);
            }
        }

        /// <summary>
        /// 暂停播放
        /// </summary>
        private void  Audio_Pause(audioOper content)
        {
            if (_audioPlayer != null)
            {
                _audioPlayer.Pause();

                content.state = ConvertAudioStateToString(PlayStatus.Paused);
            }
        }

        private void Audio_Start(audioOper content)
        {
            if (content == null)
            {
                return;
            }

            try
            {
                // No player: create one only if the uri is non-empty. Different uri: shut the old
                // player down and create a new one. Same uri: reopen and play only when Stopped,
                // leaving a Running or Paused player and the sent state as they are.
                var bCreateNew = false;
                if (_audioPlayer == null)
                {
                    bCreateNew = string.IsNullOrEmpty(content.uri)?false: true;
                }
                else
                {
                    if (_audioPlayer.AudioUrl != content.uri)
                    {
                        bCreateNew = true;
                        _audioPlayer.ShutDown();
                    }
                    else
                    {
                        bCreateNew = false;
                        if (_audioPlayer.CurrentStatus == AudioPlayer.MediaStatus.Stopped)
                        {
                            _audioPlayer.Play();
                            content.state = ConvertAudioStateToString(PlayStatus.Playing);
                        }
                    }
                }


                if (bCreateNew)
                {

                    _audioPlayer = new AudioPlayer(content.uri);
                    // These callbacks capture this content object, so every progress and
                    // completion message mutates and resends the same instance that the start
                    // reply carried.
                    _audioPlayer.OnProcessChanged = (current, total) =>
                    {
                        DispatcherUtils.BeginInvoke(() =>
                        {
                            var ts = new TimeSpan(0, 0, 0, (int)(current));
                            content.currentTime = current;
                            content.totalTime = total;
                            // Formats the truncated play time as hh:mm:ss, for example 65.4
                            // seconds becomes 00:01:05.
                            content.progressTip= $@"{ts.Hours:D2}:{ts.Minutes:D2}:{ts.Seconds:D2}";
                            var cefMsg = new CefMessage<audioOper>(null);
                            cefMsg.Reset();
                            cefMsg.methodName = "audio";
                            cefMsg.returnName = "audio_ret";
                            cefMsg.content = content;
                            var str = cefMsg.ToString();
                            if (_webkit != null)
                                _webkit.SendCefMessage(str);
                        });
                    };

                    // Reports Completed with currentTime reset to 0. AudioPlayer invokes this from
                    // its dispatcher callback, so it runs on the dispatcher thread and outside
                    // _objlocked.
                    _audioPlayer.CompletedEvent = () =>
                    {
                        content.state = ConvertAudioStateToString(PlayStatus.Completed);
                        content.currentTime = 0;
                        var cefMsg = new CefMessage<audioOper>(null);
                        cefMsg.Reset();
                        cefMsg.methodName = "audio";
                        cefMsg.returnName = "audio_ret";
                        cefMsg.content = content;
                        var str = cefMsg.ToString();
                        if (_webkit != null)
                            _webkit.SendCefMessage(str);
                    };

                    _audioPlayer.Play();
                    content.state = ConvertAudioStateToString(PlayStatus.Playing);
                    
                }
            }
            catch (Exception ex)
            {
                // Errors here are only logged, and content.state keeps whatever value it had.
                Log.Write(Log.LogType.Error, ex.Message, "Audio_Start", "");
            }
        }

        /// <summary>
        /// 播放状态转字符串
        /// </summary>
        /// <param name="state"></param>
        /// <returns></returns>
    public string ConvertAudioStateToString(PlayStatus state)
        {
            // Returns the PlayStatus member name; Enum.GetName gives null for a value with no
            // named member.
            return Enum.GetName(typeof(PlayStatus), state);
        }
    }
    /// <summary>
    /// /操作标志
    /// </summary>
    public class audioOper
    {
        /// <summary>
        /// 具体操作
        /// </summary>
        public string act;

        /// <summary>
        /// Compared exactly with AudioPlayer.AudioUrl to decide whether the existing player is
        /// reused.
        /// </summary>
        public string uri;

        /// <summary>
        /// Filled with a PlayStatus member name by the handlers.
        /// </summary>
        public string state;
        /// <summary>
        /// 当前音频播放时间，单位/秒
        /// </summary>
        public double currentTime;
        /// <summary>
        /// Duration as returned by the engine's GetDuration, set on each progress update.
        /// </summary>
        public double totalTime;
        /// <summary>
        /// The current play time as hh:mm:ss, set on each progress update.
        /// </summary>
        public string progressTip;
        
    }
}
