/*
 * Turns a paper fetched from the server (a PaperList with levels, chapters, questions, class and
 * group assignments and game fields) into the editable PaperModel used by the paper screens.
 * ConvertAddModifyPaper is the entry point: it copies the scalar fields, deep-copies the class and
 * class-group trees, then builds levels through ConvertPaperLevel, or one made-up level, and hands
 * each chapter to ConvertPaperchapter and ConvertQuestionList. ConvertQuestionList does two things
 * for every question: it adds a slim PaperQuestion to its chapter, and it appends a full
 * question-detail object, from ConvertQuestion, to the shared PaperModel.LevelQuestions list.
 * ReplacePaperQuestionCode and GetPaperQuestionList then work on that same data.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using RalmeNix.JsonModel.Paper;
using RalmeNix.CommonUIControl.QuestionControl.Core;
using MelroRex.LaunchUtils;
using RalmeNix.JsonModel.Question.QuestionManager.QuestionDetail;
using RalmeNix.JsonModel.Paper.GetPaperInfo;
using RalmeNix.JsonModel.Game.getGameTemplate;
using RalmeNix.GlobalLanguage;
using RalmeNix.JsonModel.Question;

namespace RalmeNix.Paper.ResourceConvert
{
	/// <summary>
	/// All members are static and stateless. The only state they share is the PaperModel passed
	/// through the conversion, whose LevelQuestions list they fill.
	/// </summary>
	public class PublishPaperViewConverter
	{
		/// <summary>
		/// Builds a new PaperModel from the server paper. The source objects are copied field by
		/// field into new model objects and are never modified. When isGamePaperConvert is true,
		/// the title is replaced by the game name and a game template is attached. The flag is also
		/// passed down so that questions with a background get marked to show it.
		/// </summary>
		public static PaperModel ConvertAddModifyPaper(PaperList paper, bool isGamePaperConvert = false)
		{
			PaperModel result = new PaperModel();
			result.paperId = paper.paperId;
			result.autoGroupId = paper.autoGroupId;
			result.wordPath = paper.wordPath;
			result.isAllowDownload = paper.isAllowDownload;
			result.paperCode = paper.paperCode;
			result.grade = paper.grade;
			result.paragraphId = paper.section;
			result.share = paper.share;
			result.status = paper.status;
			result.subjectId = paper.subjectId;
			result.term = paper.term;
			result.title = paper.title;
			result.totalScore = paper.totalScore;
			// An empty or null total score is stored as "0" so later code always finds a numeric
			// string. Zero is kept as it is.
			if (String.IsNullOrEmpty(result.totalScore))
			{
				result.totalScore = "0";
			}
			result.avgDegree = paper.avgDegree;
			result.excellentScore = paper.excellentScore;
			result.keyword = paper.keyword;
			result.editionTypeId = paper.publishVersion;
			result.passScore = paper.passScore;
			result.type = paper.type;
			result.useTime = paper.useTime;
			result.version = paper.version;
			result.createUser = paper.creatorId;
			// The class collections are always created, even when the source has no classes, so
			// callers get an empty collection and never null.
			result.classList = new ObservableCollection<RalmeNix.JsonModel.Paper.ClassInfo>();
			result.isAllowEdit = paper.isAllowEdit;
			if (paper.classList != null && paper.classList.Count > 0)
			{
				foreach (var modelCls in paper.classList)
				{
					RalmeNix.JsonModel.Paper.ClassInfo cls = new RalmeNix.JsonModel.Paper.ClassInfo();
					cls.classId = modelCls.classId;
					cls.className = modelCls.className;
					cls.status = modelCls.status;
					cls.finishTime = modelCls.finishTime;
					cls.isTimeRelease = modelCls.isTimeRelease;
					cls.publishTime = modelCls.publishTime;
					cls.timeReleaseTime = modelCls.timeReleaseTime;
					result.classList.Add(cls);
				}
			}
			result.classGroupList = new List<RalmeNix.JsonModel.Paper.ClassGroupInfo>();
			// Class groups are copied three levels deep: class, then group, then student. Each
			// level gets its own new list, so editing the model never touches the server objects.
			if (paper.classGroupList != null && paper.classGroupList.Count > 0)
			{
				foreach (var c in paper.classGroupList)
				{
					RalmeNix.JsonModel.Paper.ClassGroupInfo cg = new RalmeNix.JsonModel.Paper.ClassGroupInfo();
					cg.classId = c.classId;
					cg.className = c.className;
					cg.canResubmit = c.canResubmit;
					cg.isAllowEval = c.isAllowEval;
					cg.status = c.status;

					cg.isTimeRelease = c.isTimeRelease;
					cg.timeReleaseTime = c.timeReleaseTime;
					cg.isTimeLimit = c.isTimeLimit;
					cg.finishTime = c.finishTime;

					cg.groupList = new List<RalmeNix.JsonModel.Paper.GroupInfo>();
					if (c.groupList != null && c.groupList.Count > 0)
					{
						foreach (var group in c.groupList)
						{
							RalmeNix.JsonModel.Paper.GroupInfo g = new RalmeNix.JsonModel.Paper.GroupInfo();
							g.groupId = group.groupId;
							g.groupName = group.groupName;
							g.isPublish = group.isPublish;
							g.studentList = new List<RalmeNix.JsonModel.Paper.StudentInfo>();
							if (group.studentList != null && group.studentList.Count > 0)
							{
								foreach (var student in group.studentList)
								{
									RalmeNix.JsonModel.Paper.StudentInfo s = new RalmeNix.JsonModel.Paper.StudentInfo();
									s.userId = student.userId;
									s.userName = student.userName;
									s.status = student.status;
									g.studentList.Add(s);
								}
							}
							cg.groupList.Add(g);
						}
					}
					result.classGroupList.Add(cg);
				}
			}
			result.paperLevelList = new ObservableCollection<RalmeNix.JsonModel.Paper.PaperLevel>();
			// When the paper has no levels but does have chapters, all chapters are wrapped in one
			// made-up level with order "1". When it has neither, paperLevelList stays empty. When
			// levels exist, they are converted one to one.
			if (paper.paperLevelList == null || paper.paperLevelList.Count <= 0)
			{
				if (paper.paperChapterList != null && paper.paperChapterList.Count > 0)
				{
					RalmeNix.JsonModel.Paper.PaperLevel level = new RalmeNix.JsonModel.Paper.PaperLevel();
					// The level name is the localized "layer" text followed by the Numeral enum
					// value parsed from "1". Concat writes that value using its member name, or
					// "1" if Numeral has no member with that value.
					level.levelName = String.Concat(LanguageFactory.GetStringByKey("GlobalLanguage_Layer"), Enum.Parse(typeof(Numeral), (1).ToString()));
					level.levelOrder = "1";
					level.IsEdit = false;
					level.IsSelectLeveled = false;
					level.IsLoadAdd = true;
					// The made-up level's order "1" is passed as the level id, so every question
					// placed in LevelQuestions from this paper carries LevelId "1".
					level.paperChapterList = ConvertPaperchapter(result, paper.paperChapterList, level.levelOrder, isGamePaperConvert);
					result.paperLevelList.Add(level);
				}
			}
			else
			{
				result.paperLevelList = ConvertPaperLevel(result, paper.paperLevelList, isGamePaperConvert);
			}
			if (isGamePaperConvert)
			{
				result.gameId = paper.gameId;
				result.title = paper.gameName;
				result.IsSelectGameTemplate = true;
				result.gameTemplate = ConvertGameTemplate(paper);
				// Only a template whose supportLevel is exactly the string "1" turns on
				// IsGameSupportLayert. Null, empty or any other value leaves it off.
				if (result.gameTemplate != null && !String.IsNullOrEmpty(result.gameTemplate.supportLevel) && result.gameTemplate.supportLevel == "1")
				{
					result.IsGameSupportLayert = true;
				}
			}
			return result;
		}

		/// <summary>
		/// Converts each server level into a model level, in the same order, and fills its
		/// chapters. Every question from every level is appended to addpaperinfo.LevelQuestions, in
		/// level order and then chapter order.
		/// </summary>
		public static ObservableCollection<RalmeNix.JsonModel.Paper.PaperLevel> ConvertPaperLevel(PaperModel addpaperinfo,
			ObservableCollection<RalmeNix.JsonModel.Paper.GetPaperInfo.PaperLevel> paperLevels, bool isGamePaperConvert = false)
		{
			ObservableCollection<RalmeNix.JsonModel.Paper.PaperLevel> listPaperLevel = new ObservableCollection<RalmeNix.JsonModel.Paper.PaperLevel>();
			foreach (var level in paperLevels)
			{
				RalmeNix.JsonModel.Paper.PaperLevel pl = new RalmeNix.JsonModel.Paper.PaperLevel();
				pl.accuracy = level.accuracy;
				pl.levelName = level.levelName;
				pl.levelOrder = level.levelOrder;
				pl.responseRate = level.responseRate;
				pl.paperChapterList = new List<RalmeNix.JsonModel.Paper.PaperChapter>();
				// The level's levelOrder string doubles as the level id written into each
				// question's LevelId. Questions therefore name their level by its order, not by a
				// separate key.
				pl.paperChapterList = ConvertPaperchapter(addpaperinfo, level.paperChapterList, pl.levelOrder, isGamePaperConvert);
				listPaperLevel.Add(pl);
			}
			// The first level starts selected. Reading index 0 needs at least one level; the call
			// in ConvertAddModifyPaper is made only when the source list has one or more.
			listPaperLevel[0].IsSelectLeveled = true;
			return listPaperLevel;
		}

		/// <summary>
		/// Builds the chapters of one level. An empty or null list gives an empty list and adds
		/// nothing to LevelQuestions.
		/// </summary>
		public static List<RalmeNix.JsonModel.Paper.PaperChapter> ConvertPaperchapter(PaperModel addpaperinfo,
			List<PaperChapterList> paperchaptelist, string levelId, bool isGamePaperConvert = false)
		{
			List<RalmeNix.JsonModel.Paper.PaperChapter> listchapter = new List<RalmeNix.JsonModel.Paper.PaperChapter>();
			if (paperchaptelist == null || paperchaptelist.Count <= 0)
			{
				return listchapter;
			}
			int index = 0;
			foreach (var pp in paperchaptelist)
			{
				// The counter goes up before use, so chapter numbers start at 1 within each level.
				// For example, three chapters get partNo "1", "2" and "3", whatever their source
				// names are.
				index++;
				RalmeNix.JsonModel.Paper.PaperChapter chapter = new RalmeNix.JsonModel.Paper.PaperChapter();
				chapter.paperQuestionList = new List<PaperQuestion>();
				chapter.partName = pp.chapterName;
				chapter.partNo = index.ToString();
				// A missing chapter score becomes "0", the same defaulting rule as the paper
				// total.
				if (String.IsNullOrEmpty(pp.chapterScore))
				{
					chapter.partScore = "0";
				}
				else
				{
					chapter.partScore = pp.chapterScore;
				}
				// The chapter is added to the result before its questions are filled. This is
				// harmless because ConvertQuestionList adds to this same chapter object.
				listchapter.Add(chapter);
				// Questions receive chapter.partNo as their ChapterId. Together with levelId, that
				// places each question in LevelQuestions back into its level and chapter.
				ConvertQuestionList(addpaperinfo, pp.paperQuestionList, levelId, chapter, isGamePaperConvert);
			}
			return listchapter;
		}

		/// <summary>
		/// Returns without doing anything when there is no chapter or no questions. Otherwise it
		/// appends to both chapter.paperQuestionList and addpaperinfo.LevelQuestions. Both lists
		/// must already exist, because this method only adds to them.
		/// </summary>
		public static void ConvertQuestionList(PaperModel addpaperinfo, List<PaperQuestionList> paperQuestion,
			string levelId, RalmeNix.JsonModel.Paper.PaperChapter chapter, bool isGamePaperConvert = false)
		{
			if (chapter == null || paperQuestion == null || paperQuestion.Count < 1)
			{
				return;
			}
			// Question sequence numbers are 1-based and restart in each chapter. For example, the
			// second question of chapter 3 gets questionSequence "2" and ChapterId "3".
			int index = 1;
			foreach (var qs in paperQuestion)
			{
				// The full detail object is built first, and the slimmer PaperQuestion is filled
				// from it. The two stay consistent because both come from the same converted
				// values.
				RalmeNix.JsonModel.Question.QuestionManager.QuestionDetail.GetQuestionDetailResp.Question questionInfo = ConvertQuestion(qs);
				RalmeNix.JsonModel.Paper.PaperQuestion question = new RalmeNix.JsonModel.Paper.PaperQuestion();
				question.questionId = questionInfo.questionid;
				// The score comes from the double built by ConvertQuestion, where an empty source
				// score became 0. It is formatted with the current culture here.
				question.questionScore = questionInfo.defaultscore.ToString();

				question.questionSequence = index.ToString();
				question.typeLevel = questionInfo.typelevel;
				// Null type names become empty strings, so the paper model never holds null for
				// these two fields.
				question.typeLevelName = String.IsNullOrEmpty(questionInfo.typelevelname) ? "" : questionInfo.typelevelname;
				question.subThemesName = String.IsNullOrEmpty(questionInfo.typelevellabelname) ? "" : questionInfo.typelevellabelname;
				// If the lower-case label name is empty, the sub-theme name falls back to the
				// separately named typeLevelLabelName property. It ends as an empty string if both
				// are empty.
				if (String.IsNullOrEmpty(question.subThemesName))
				{
					question.subThemesName = String.IsNullOrEmpty(questionInfo.typeLevelLabelName) ? "" : questionInfo.typeLevelLabelName;
				}
				// Only the exact string "1" counts as automatic marking or essential. Null, empty
				// or any other value is stored as "0".
				question.analysisType = (questionInfo.isautomark == "1") ? "1" : "0";
				question.isEssential = (questionInfo.isEssential == "1") ? "1" : "0";
				// The slim question keeps only the knowledge ids. When there is no knowledge,
				// knowledgeList is left unassigned instead of set to an empty list.
				if (questionInfo.knowledgelist != null && questionInfo.knowledgelist.Any())
				{
					question.knowledgeList = new List<RalmeNix.JsonModel.Paper.Knowledge>();
					foreach (var kll in questionInfo.knowledgelist)
					{
						RalmeNix.JsonModel.Paper.Knowledge knowledge = new RalmeNix.JsonModel.Paper.Knowledge()
						{
							knowledgeId = kll.knowledgeId
						};
						question.knowledgeList.Add(knowledge);
					}
				}
				question.childQuestList = ChildPaperSubQuestionConvert(questionInfo);
				chapter.paperQuestionList.Add(question);
				// The background flag is set only for game papers whose question has a non-empty
				// background. It is set on the detail object, not on the slim PaperQuestion.
				if (!String.IsNullOrEmpty(questionInfo.background) & isGamePaperConvert)
				{
					questionInfo.IsQuestionBackgroundShow = true;
				}
				// These stamps are written just before the detail object joins the shared flat
				// list. This way every entry in LevelQuestions carries its sequence within the
				// chapter, its level order and its chapter number.
				questionInfo.questionsequence = index.ToString();
				questionInfo.LevelId = levelId;
				questionInfo.ChapterId = chapter.partNo;
				addpaperinfo.LevelQuestions.Add(questionInfo);
				index++;
			}
		}

		/// <summary>
		/// Maps one server question into the question-detail shape used by the question controls.
		/// Its sub-questions come from ChildQuestionConvert. The input must not be null, because
		/// its fields are read at once.
		/// </summary>
		public static RalmeNix.JsonModel.Question.QuestionManager.QuestionDetail.GetQuestionDetailResp.Question ConvertQuestion(PaperQuestionList paperQuestion)
		{
			RalmeNix.JsonModel.Question.QuestionManager.QuestionDetail.GetQuestionDetailResp.Question question = new RalmeNix.JsonModel.Question.QuestionManager.QuestionDetail.GetQuestionDetailResp.Question();
			question.isAllowEdit = paperQuestion.isAllowEdit;
			question.title = paperQuestion.title;
			// Each chapter reference becomes its own teaching-material entry holding exactly one
			// chapter. A book that appears under two chapters therefore gives two entries, not one
			// entry with two chapters.
			if (MelroRex.LaunchUtils.CollectionUtils.IsNotEmpty(paperQuestion.chapterList))
			{
				question.teachingmateriallist =
					new List<RalmeNix.JsonModel.Question.QuestionManager.QuestionDetail.GetQuestionDetailResp.TeachingMaterialInfo>();
				foreach (var chapter in paperQuestion.chapterList)
				{
					List<RalmeNix.JsonModel.Question.QuestionManager.QuestionDetail.GetQuestionDetailResp.TeachingMaterialInfo> teachingmateriallist = question.teachingmateriallist;
					RalmeNix.JsonModel.Question.QuestionManager.QuestionDetail.GetQuestionDetailResp.TeachingMaterialInfo teachingmaterialinfo = new RalmeNix.JsonModel.Question.QuestionManager.QuestionDetail.GetQuestionDetailResp.TeachingMaterialInfo();
					teachingmaterialinfo.teachingmaterialid = chapter.bookId;
					teachingmaterialinfo.teachingmaterialname = chapter.bookName;
					teachingmaterialinfo.chapterlist = new List<RalmeNix.JsonModel.Question.QuestionManager.QuestionDetail.GetQuestionDetailResp.ChapterInfo>(new RalmeNix.JsonModel.Question.QuestionManager.QuestionDetail.GetQuestionDetailResp.ChapterInfo[]
					{
						new RalmeNix.JsonModel.Question.QuestionManager.QuestionDetail.GetQuestionDetailResp.ChapterInfo
						{
							chapterid = chapter.chapterId,
							chaptername = chapter.chapterName
						}
					});
					teachingmateriallist.Add(teachingmaterialinfo);
				}
			}
			if (String.IsNullOrEmpty(paperQuestion.defaultScore))
			{
				question.defaultscore = 0;
			}
			else
			{
				question.defaultscore = StringUtils.ToDouble(paperQuestion.defaultScore);
			}
			question.subjectid = paperQuestion.subjectId;
			question.paragraphid = paperQuestion.paragraphId;
			question.grade = paperQuestion.grade;
			question.term = paperQuestion.term;
			question.degree = paperQuestion.degree;
			question.degreename = paperQuestion.degreeName;
			question.note = paperQuestion.note;
			question.questionid = paperQuestion.questionId;
			question.questioncode = paperQuestion.questionCode;
			// The question type is preferred when present, and typeLevel is used only when
			// questionType is null or empty. The type name falls back the same way below.
			question.typelevel = String.IsNullOrEmpty(paperQuestion.questionType) ? paperQuestion.typeLevel : paperQuestion.questionType;
			question.typelevelname = paperQuestion.questionTypeName;
			if (String.IsNullOrEmpty(paperQuestion.questionTypeName))
			{
				question.typelevelname = paperQuestion.typeLevelName;
			}
			question.typelevellabelid = paperQuestion.typeLevelLabelId;
			question.typelevellabelname = paperQuestion.typeLevelLabelName;
			// The label name falls back from typeLevelLabelName to the lower-case
			// typelevellabelname property on the source.
			if (String.IsNullOrEmpty(question.typelevellabelname))
			{
				question.typelevellabelname = paperQuestion.typelevellabelname;
			}
			// isAutoMark is reduced to "1" or "0". Anything but "1" counts as not auto-marked.
			question.isautomark = (paperQuestion.isAutoMark == "1") ? "1" : "0";
			question.creator = paperQuestion.creator;
			question.rowlable = paperQuestion.rowlable;
			question.itemEmpty = paperQuestion.itemEmpty;
			question.background = paperQuestion.background;
			// Missing right or wrong counts become "0", so these string statistics are never null
			// or empty after conversion.
			if (String.IsNullOrEmpty(paperQuestion.rightPeopleNum))
			{
				question.rightNum = "0";
			}
			else
			{
				question.rightNum = paperQuestion.rightPeopleNum;
			}
			if (String.IsNullOrEmpty(paperQuestion.wrongPeopleNum))
			{
				question.wrongNum = "0";
			}
			else
			{
				question.wrongNum = paperQuestion.wrongPeopleNum;
			}
			question.cycleNum = paperQuestion.cycleNum;
			question.sequenceRelated = paperQuestion.sequenceRelated;
			if (MelroRex.LaunchUtils.CollectionUtils.IsNotEmpty(paperQuestion.knowledgeList))
			{
				question.knowledgelist = new ObservableCollection<RalmeNix.JsonModel.Question.Knowledgelist>();
				foreach (var k in paperQuestion.knowledgeList)
				{
					question.knowledgelist.Add(new RalmeNix.JsonModel.Question.Knowledgelist()
					{
						knowledgeId = k.knowledgeId,
						knowledgeName = k.knowledgeName
					});
				}
			}
			// Options, answers and files are rebuilt as new objects. Options and answers are
			// stored as arrays, while note files and files stay as lists. An empty or null source
			// leaves the target field unset.
			if (paperQuestion.itemList != null && paperQuestion.itemList.Count > 0)
			{
				List<RalmeNix.JsonModel.Question.QuestionManager.QuestionDetail.GetQuestionDetailResp.Itemlist> itemlist = new List<RalmeNix.JsonModel.Question.QuestionManager.QuestionDetail.GetQuestionDetailResp.Itemlist>();
				foreach (var q in paperQuestion.itemList)
				{
					RalmeNix.JsonModel.Question.QuestionManager.QuestionDetail.GetQuestionDetailResp.Itemlist itemlistinfo = new RalmeNix.JsonModel.Question.QuestionManager.QuestionDetail.GetQuestionDetailResp.Itemlist();
					itemlistinfo.content = q.content;
					itemlistinfo.sequenceno = q.sequenceNo;
					itemlistinfo.colNo = q.colNo;
					itemlistinfo.width = q.width;
					itemlistinfo.height = q.height;
					itemlist.Add(itemlistinfo);
				}
				question.itemlist = itemlist.ToArray();
			}
			if (paperQuestion.noteFileList != null && paperQuestion.noteFileList.Count > 0)
			{
				List<RalmeNix.JsonModel.Question.QuestionManager.QuestionDetail.GetQuestionDetailResp.NoteFileList> noteFileList = new List<RalmeNix.JsonModel.Question.QuestionManager.QuestionDetail.GetQuestionDetailResp.NoteFileList>();
				foreach (var n in paperQuestion.noteFileList)
				{
					RalmeNix.JsonModel.Question.QuestionManager.QuestionDetail.GetQuestionDetailResp.NoteFileList notefilelistinfo = new RalmeNix.JsonModel.Question.QuestionManager.QuestionDetail.GetQuestionDetailResp.NoteFileList();
					notefilelistinfo.filename = n.filename;
					notefilelistinfo.localpath = n.localpath;
					notefilelistinfo.size = n.size;
					notefilelistinfo.type = n.type;
					noteFileList.Add(notefilelistinfo);
				}
				question.noteFileList = noteFileList;
			}
			if (paperQuestion.fileList != null && paperQuestion.fileList.Count > 0)
			{
				List<RalmeNix.JsonModel.Question.QuestionManager.QuestionDetail.GetQuestionDetailResp.Filelist> filelist = new List<RalmeNix.JsonModel.Question.QuestionManager.QuestionDetail.GetQuestionDetailResp.Filelist>();
				foreach (var m in paperQuestion.fileList)
				{
					RalmeNix.JsonModel.Question.QuestionManager.QuestionDetail.GetQuestionDetailResp.Filelist fl = new RalmeNix.JsonModel.Question.QuestionManager.QuestionDetail.GetQuestionDetailResp.Filelist();
					fl.filename = m.fileName;
					fl.localpath = m.localPath;
					fl.size = m.size;
					fl.type = m.type;
					fl.streamPath = m.streamPath;
					filelist.Add(fl);
				}
				question.filelist = filelist;
			}
			if (paperQuestion.answerList != null && paperQuestion.answerList.Count > 0)
			{
				List<RalmeNix.JsonModel.Question.QuestionManager.QuestionDetail.GetQuestionDetailResp.Answerlist> answerlist = new List<RalmeNix.JsonModel.Question.QuestionManager.QuestionDetail.GetQuestionDetailResp.Answerlist>();
				foreach (var o in paperQuestion.answerList)
				{
					RalmeNix.JsonModel.Question.QuestionManager.QuestionDetail.GetQuestionDetailResp.Answerlist answerlistinfo = new RalmeNix.JsonModel.Question.QuestionManager.QuestionDetail.GetQuestionDetailResp.Answerlist();
					answerlistinfo.content = o.content;
					// An empty answer score becomes 0. Otherwise it is converted to a double, so
					// one option or blank can carry its own score.
					if (String.IsNullOrEmpty(o.score))
					{
						answerlistinfo.score = 0;
					}
					else
					{
						answerlistinfo.score = StringUtils.ToDouble(o.score);
					}
					answerlistinfo.sequenceno = o.sequenceNo;
					answerlist.Add(answerlistinfo);
				}
				question.answerlist = answerlist.ToArray();
			}
			// This replaces the knowledge list built above with a collection holding the source
			// knowledge entries themselves.
			if (MelroRex.LaunchUtils.CollectionUtils.IsNotEmpty(paperQuestion.knowledgeList))
			{
				question.knowledgelist = new ObservableCollection<RalmeNix.JsonModel.Question.Knowledgelist>(paperQuestion.knowledgeList);
			}
			// Sub-questions are converted last. A question without sub-questions gets an empty
			// collection, not null.
			question.childquestionlist = ChildQuestionConvert(paperQuestion);
			return question;
		}

		/// <summary>
		/// Maps the sub-questions of one server question. A null question or an empty child list
		/// gives an empty collection.
		/// </summary>
		public static ObservableCollection<RalmeNix.JsonModel.Question.QuestionManager.QuestionDetail.GetQuestionDetailResp.Childquestionlist> ChildQuestionConvert(PaperQuestionList paperQuestion)
		{
			ObservableCollection<RalmeNix.JsonModel.Question.QuestionManager.QuestionDetail.GetQuestionDetailResp.Childquestionlist> childquestionlist = new ObservableCollection<RalmeNix.JsonModel.Question.QuestionManager.QuestionDetail.GetQuestionDetailResp.Childquestionlist>();
			if (paperQuestion == null)
			{
				return childquestionlist;
			}
			if (paperQuestion.childQuestionList != null && paperQuestion.childQuestionList.Count > 0)
			{
				foreach (var qs in paperQuestion.childQuestionList)
				{
					RalmeNix.JsonModel.Question.QuestionManager.QuestionDetail.GetQuestionDetailResp.Childquestionlist childquestion = new RalmeNix.JsonModel.Question.QuestionManager.QuestionDetail.GetQuestionDetailResp.Childquestionlist();
					childquestion.childid = qs.childId;
					if (String.IsNullOrEmpty(qs.defaultScore))
					{
						childquestion.defaultscore = 0;
					}
					else
					{
						childquestion.defaultscore = StringUtils.ToDouble(qs.defaultScore);
					}
					childquestion.note = qs.note;
					childquestion.title = qs.title;
					childquestion.typelevel = qs.questionType;
					childquestion.typelevelname = qs.questionTypeName;
					// As with parent questions, questionType and questionTypeName win when
					// non-empty, and the typeLevel fields fill in when they are null or empty.
					if (string.IsNullOrEmpty(qs.questionType))
					{
						childquestion.typelevel = qs.typeLevel;
					}
					if (string.IsNullOrEmpty(qs.questionTypeName))
					{
						childquestion.typelevelname = qs.typeLevelName;
					}
					childquestion.typelevellabelid = qs.typeLevelLabelId;
					childquestion.typelevellabelname = qs.typeLevelLabelName;
					// A sub-question's isAutoMark is copied as it is. It is not reduced to "1" or
					// "0" the way the parent question's flag is.
					childquestion.isAutoMark = qs.isAutoMark;
					childquestion.sequenceno = qs.sequenceNo;
					childquestion.itemEmpty = qs.itemEmpty;
					childquestion.rowlable = qs.rowlable;
					childquestion.sequenceRelated = qs.sequenceRelated;
					if (qs.itemList != null && qs.itemList.Count > 0)
					{
						List<RalmeNix.JsonModel.Question.QuestionManager.QuestionDetail.GetQuestionDetailResp.Itemlist> itemlist = new List<RalmeNix.JsonModel.Question.QuestionManager.QuestionDetail.GetQuestionDetailResp.Itemlist>();
						foreach (var q in qs.itemList)
						{
							RalmeNix.JsonModel.Question.QuestionManager.QuestionDetail.GetQuestionDetailResp.Itemlist itemlistinfo = new RalmeNix.JsonModel.Question.QuestionManager.QuestionDetail.GetQuestionDetailResp.Itemlist();
							itemlistinfo.content = q.content;
							itemlistinfo.sequenceno = q.sequenceNo;
							itemlistinfo.colNo = q.colNo;
							itemlistinfo.width = q.width;
							itemlistinfo.height = q.height;
							itemlist.Add(itemlistinfo);
						}
						childquestion.itemlist = itemlist.ToArray();
					}
					if (qs.answerList != null && qs.answerList.Count > 0)
					{
						List<RalmeNix.JsonModel.Question.QuestionManager.QuestionDetail.GetQuestionDetailResp.Answerlist> answerlist = new List<RalmeNix.JsonModel.Question.QuestionManager.QuestionDetail.GetQuestionDetailResp.Answerlist>();
						foreach (var r in qs.answerList)
						{
							RalmeNix.JsonModel.Question.QuestionManager.QuestionDetail.GetQuestionDetailResp.Answerlist answerlistinfo = new RalmeNix.JsonModel.Question.QuestionManager.QuestionDetail.GetQuestionDetailResp.Answerlist();
							answerlistinfo.content = r.content;
							if (String.IsNullOrEmpty(r.score))
							{
								answerlistinfo.score = 0;
							}
							else
							{
								answerlistinfo.score = StringUtils.ToDouble(r.score);
							}
							answerlistinfo.sequenceno = r.sequenceNo;
							answerlist.Add(answerlistinfo);
						}
						childquestion.answerlist = answerlist.ToArray();
					}
					if (qs.noteFileList != null && qs.noteFileList.Count > 0)
					{
						List<RalmeNix.JsonModel.Question.QuestionManager.QuestionDetail.GetQuestionDetailResp.NoteFileList> noteFileList = new List<RalmeNix.JsonModel.Question.QuestionManager.QuestionDetail.GetQuestionDetailResp.NoteFileList>();
						foreach (var p in qs.noteFileList)
						{
							RalmeNix.JsonModel.Question.QuestionManager.QuestionDetail.GetQuestionDetailResp.NoteFileList notefilelistinfo = new RalmeNix.JsonModel.Question.QuestionManager.QuestionDetail.GetQuestionDetailResp.NoteFileList();
							notefilelistinfo.filename = p.filename;
							notefilelistinfo.localpath = p.localpath;
							notefilelistinfo.size = p.size;
							notefilelistinfo.type = p.type;
							noteFileList.Add(notefilelistinfo);
						}
						childquestion.noteFileList = noteFileList;
					}
					if (qs.fileList != null && qs.fileList.Count > 0)
					{
						List<RalmeNix.JsonModel.Question.QuestionManager.QuestionDetail.GetQuestionDetailResp.Filelist> filelist = new List<RalmeNix.JsonModel.Question.QuestionManager.QuestionDetail.GetQuestionDetailResp.Filelist>();
						foreach (var o in qs.fileList)
						{
							RalmeNix.JsonModel.Question.QuestionManager.QuestionDetail.GetQuestionDetailResp.Filelist fl = new RalmeNix.JsonModel.Question.QuestionManager.QuestionDetail.GetQuestionDetailResp.Filelist();
							fl.filename = o.fileName;
							fl.localpath = o.localPath;
							fl.size = o.size;
							fl.type = o.type;
							filelist.Add(fl);
						}
						childquestion.fileList = filelist;
					}
					childquestionlist.Add(childquestion);
				}
			}
			return childquestionlist;
		}

		/// <summary>
		/// Builds the slim sub-question entries of a PaperQuestion from the already converted child
		/// questions, in their existing order.
		/// </summary>
		private static List<RalmeNix.JsonModel.Paper.PaperSubQuestion> ChildPaperSubQuestionConvert(
			RalmeNix.JsonModel.Question.QuestionManager.QuestionDetail.GetQuestionDetailResp.Question qs)
		{
			List<RalmeNix.JsonModel.Paper.PaperSubQuestion> result = new List<RalmeNix.JsonModel.Paper.PaperSubQuestion>();
			if (qs.childquestionlist == null || qs.childquestionlist.Count < 1)
			{
				return result;
			}
			int index = 1;
			foreach (var child in qs.childquestionlist)
			{
				RalmeNix.JsonModel.Paper.PaperSubQuestion subquestion = new RalmeNix.JsonModel.Paper.PaperSubQuestion()
				{
					questionId = child.childid,
					questionScore = child.defaultscore.ToString(System.Globalization.CultureInfo.InvariantCulture),
					questionSequence = index.ToString(System.Globalization.CultureInfo.InvariantCulture),
					knowledgeList = new List<RalmeNix.JsonModel.Paper.Knowledge>()
				};
				result.Add(subquestion);
				index++;
			}
			return result;
		}

		/// <summary>
		/// Rebuilds the game template from the game fields stored on the paper. When the paper has
		/// no rules, ruleList is not set here.
		/// </summary>
		public static RalmeNix.JsonModel.Game.getGameTemplate.GetGameTemplateRsp.GameTemplate ConvertGameTemplate(RalmeNix.JsonModel.Paper.GetPaperInfo.PaperList paperInfo)
		{
			RalmeNix.JsonModel.Game.getGameTemplate.GetGameTemplateRsp.GameTemplate template = new RalmeNix.JsonModel.Game.getGameTemplate.GetGameTemplateRsp.GameTemplate();
			template.coverPath = paperInfo.gameCoverPath;
			template.templateName = paperInfo.gameTemplateName;
			template.description = paperInfo.gameDiscription;
			template.templateId = paperInfo.gameTemplateId;
			template.templatePath = paperInfo.gamePath;
			template.supportLevel = paperInfo.supportLevel;
			if (paperInfo.ruleList != null && paperInfo.ruleList.Count > 0)
			{
				template.ruleList = new List<RalmeNix.JsonModel.Game.getGameTemplate.GetGameTemplateRsp.QuestionRule>();
				foreach (var rule in paperInfo.ruleList)
				{
					RalmeNix.JsonModel.Game.getGameTemplate.GetGameTemplateRsp.QuestionRule r = new RalmeNix.JsonModel.Game.getGameTemplate.GetGameTemplateRsp.QuestionRule();
					r.questionType = rule.questionType;
					r.itemCount = rule.itemCount;
					r.columnCount = rule.columnCount;
					r.ruleId = rule.ruleId;
					r.templateId = rule.templateId;
					template.ruleList.Add(r);
				}
			}
			return template;
		}

		/// <summary>
		/// Copies question codes from a fresh list of server questions onto the matching entries in
		/// LevelQuestions, matched by question id. Entries with no match keep their old code. It
		/// does nothing if either side is null or empty.
		/// </summary>
		public static void ReplacePaperQuestionCode(RalmeNix.JsonModel.Paper.PaperModel paper, List<RalmeNix.JsonModel.Paper.GetPaperInfo.PaperQuestionList> paperQuestions)
		{
			if (paper == null || paper.LevelQuestions == null || paper.LevelQuestions.Count <= 0 || paperQuestions == null || paperQuestions.Count <= 0)
			{
				return;
			}
			foreach (var item in paper.LevelQuestions)
			{
				// When several server questions share an id, the first one in list order supplies
				// the code.
				var paperQuestion = paperQuestions.Where(o => o.questionId == item.questionid).ToList();
				if (paperQuestion.Any())
				{
					item.questioncode = (paperQuestion[0].questionCode);
				}
			}
		}

		/// <summary>
		/// Flattens all questions of a server paper into one list, keeping chapter order and then
		/// question order. It returns null for a null paper or when both structures are null, but
		/// an empty list when they exist and are empty.
		/// </summary>
		public static List<PaperQuestionList> GetPaperQuestionList(RalmeNix.JsonModel.Paper.GetPaperInfo.PaperList paper)
		{
			List<PaperQuestionList> rlist = new List<PaperQuestionList>();
			if (paper == null || (paper.paperChapterList == null && paper.paperLevelList == null))
			{
				return null;
			}
			// A non-empty chapter list takes priority. Levels are read only when the chapter list
			// is null or empty, so a paper with both yields just the chapter-list questions.
			if (paper.paperChapterList != null && paper.paperChapterList.Count > 0)
			{
				foreach (var qs in paper.paperChapterList)
				{
					if (qs.paperQuestionList != null && qs.paperQuestionList.Count > 0)
					{
						foreach (var m in qs.paperQuestionList)
						{
							rlist.Add(m);
						}
					}
				}
			}
			else if (paper.paperLevelList != null && paper.paperLevelList.Count > 0)
			{
				foreach (var q in paper.paperLevelList)
				{
					if (q.paperChapterList != null && q.paperChapterList.Count > 0)
					{
						foreach (var chapter in q.paperChapterList)
						{
							if (chapter.paperQuestionList != null && chapter.paperQuestionList.Count > 0)
							{
								foreach (var k in chapter.paperQuestionList)
								{
									rlist.Add(k);
								}
							}
						}
					}
				}
			}
			return rlist;
		}
	}
}
