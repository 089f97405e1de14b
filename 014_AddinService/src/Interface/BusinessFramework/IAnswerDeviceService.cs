/*
 * Declares the answer-device station contract: connecting and testing the connection, managing a
 * white list of serial numbers, and starting or stopping an action of a given CommandType.
 */
using System;
using System.Collections.Generic;

namespace AddinService.Interface.BusinessFramework
{
    /// <summary>
    /// Three names reuse earlier values. Answer equals Question_S_Choice (5), QUESTION_SINGLE
    /// equals Vote (2) and ShortAnswer equals Question_TrueFalse (4). A switch cannot have case
    /// labels for both names of a pair, and ToString returns only one of them.
    /// </summary>
    public enum CommandType
    {
        Default = 0,
        Signin = 1,
        Vote = 2,
        RaiseHand = 3,
        Question_TrueFalse = 4,
        Question_S_Choice = 5,
        Question_M_Choice = 6,
        Answer = Question_S_Choice,
        ContinuousMeasurement = 8,
        QUESTION_SINGLE = Vote,
        ShortAnswer = Question_TrueFalse,
    }

    public interface IAnswerDeviceService
    {
        void Setlog(int i);

        void Connection();

        void TryConnectStation(Action<bool> onConnectCallback);

        bool IsConnection();

        bool SetWhiteList(List<string> snList);

        void GetWhiteList();

        void ResetWhiteList();

        /// <summary>
        /// Each StartAction overload adds one parameter to the one before it.
        /// </summary>
        bool StartAction(CommandType at);

        bool StartAction(CommandType at, bool answerIsNum);

        bool StartAction(CommandType at, bool answerIsNum, bool bIsSingleVote);

        bool StartAction(CommandType at, bool answerIsNum, bool bIsSingleVote, int itemCount);

        bool StartAction(CommandType at, bool answerIsNum, bool bIsSingleVote, int itemCount, bool reSubmit);

        /// <summary>
        /// The widest overload places pickItems before reSubmit, so positional calls differ from
        /// the five-argument form.
        /// </summary>
        bool StartAction(CommandType at, bool answerIsNum, bool bIsSingleVote, int itemCount, int pickItems, bool reSubmit);

        bool StopAction(CommandType at, bool bPowerOff = false);

        CommandType GetActionCommand();

        bool Disconnect();
    }
}
