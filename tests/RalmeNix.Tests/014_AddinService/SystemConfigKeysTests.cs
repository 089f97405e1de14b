using AddinService.Enum;
using AddinService.Enum.Business;
using AddinService.Model.SystemConfig;
using Xunit;

namespace RalmeNix.Tests.AddinService
{
    /// <summary>
    /// The keys the settings put (SystemConfigModel.SetDefault) against the keys their readers use.
    /// The readers themselves (011's MiniToolBar and handler, 017's push screen, 037's result views,
    /// the offline branches of 051/055/063/011) hold WPF types and are followed by reading.
    /// </summary>
    public class SystemConfigKeysTests
    {
        [Fact]
        public void TheDefaultToolbarHoldsTheButtonsTheToolbarBuildsAndTheSettingsScreenSavesThem()
        {
            var config = new SystemConfigModel();
            config.SetDefault();
            // MiniToolBar.AppendTool builds Textbook (back to the book) and Return (the desktop).
            Assert.Contains(ToolBarButtons.Textbook, config.TeachConfig.BasePath);
            Assert.Contains(ToolBarButtons.Return, config.TeachConfig.BasePath);
            // The handler finds the lesson button under Lesson; the settings screen saves the lock,
            // sync and broadcast tools under its own names, which the toolbar builds under these.
            Assert.Equal(ToolBarButtons.Reset, ToolBarButtons.Lesson);
            Assert.Equal(new[] { ToolBarButtons.Lock, ToolBarButtons.PadSync, ToolBarButtons.ScreenCast },
                new[] { ToolBarButtons.LockScreen, ToolBarButtons.SynchronizationTextBook, ToolBarButtons.Broadcast });
        }

        [Fact]
        public void TheResultScreensReadSettingsTheDefaultsPut()
        {
            var config = new SystemConfigModel();
            config.SetDefault();
            var modules = config.PreparationConfig.ModuleSettings;
            // 017's push screen (repeat submit) and 037's exam results (peer assessment, resubmit).
            Assert.True(modules[ModuleKey.P_Content].FunctionSettings[FunctionKey.ReSubmit].IsLoad);
            Assert.False(modules[ModuleKey.A_Paper].FunctionSettings[FunctionKey.RepPub].IsLoad);
            Assert.Equal("1", modules[ModuleKey.P_PrepareLesson].FunctionSettings[FunctionKey.EvaluateMode].KeyValue);
            // 046: a topic allows peer assessment; 023's topic results take its evaluation mode.
            Assert.True(modules[ModuleKey.A_Topic].FunctionSettings[FunctionKey.AllowClientAppraise].IsLoad);
            Assert.Equal("1", modules[ModuleKey.A_Topic].FunctionSettings[FunctionKey.TearcherEvaluate].KeyValue);
        }

        [Fact]
        public void TheSettingsScreenAndTheTaskScreensIndexKeysTheDefaultsPut()
        {
            var config = new SystemConfigModel();
            config.SetDefault();
            var modules = config.PreparationConfig.ModuleSettings;
            // 051's advanced settings keep the paper's resubmit and auto send-back apart; 023's
            // topic browse shows its evaluation button by the topic's peer assessment; 039's vote
            // offers the vote type by the score vote.
            Assert.NotNull(modules[ModuleKey.A_Paper].FunctionSettings[FunctionKey.AutoPostback]);
            Assert.NotNull(modules[ModuleKey.A_Paper].FunctionSettings[FunctionKey.ReSubmit]);
            Assert.NotNull(modules[ModuleKey.A_Topic].FunctionSettings[FunctionKey.MutualEvaluation]);
            Assert.NotNull(modules[ModuleKey.A_Vote].FunctionSettings[FunctionKey.ScoreVote]);
            // 060's courseware views offer level teaching only when it is switched on.
            Assert.False(modules[ModuleKey.BookCatalog].FunctionSettings[FunctionKey.LevelTeachSet].IsLoad);
        }

        [Fact]
        public void TheOfflineBranchesTestWhatTheHeartbeatSets()
        {
            // 022's heartbeat sets Offline when the server is lost.
            Assert.All(new[] { RunType.OfflineClient, RunType.OffLineData, RunType.PersonOffLine, RunType.Local },
                name => Assert.Equal(RunType.Offline, name));
        }
    }
}
