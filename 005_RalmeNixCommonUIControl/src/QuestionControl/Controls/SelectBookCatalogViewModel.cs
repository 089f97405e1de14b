/*
 * Backs a picker for teaching-aid books and their chapter trees. The section, grade, subject, term
 * and edition properties are turned into a book-list query. The chosen book's catalog is fetched
 * and folded into a tree. The constructor runs GetBookData once, and the SelectBook command reruns
 * it with whatever filters are set at that moment. Both book queries clear BookList before sending
 * and assign a fresh collection in the service callback, while the flat catalog list becomes
 * nested nodes through Bind and FindDownward.
 */
using AddinService.Model;
using RalmeNix.BusinessCommon;
using RalmeNix.BusinessCommon.MsgBoxService;
using RalmeNix.JsonModel.Book.GetAllBookList;
using RalmeNix.JsonModel.Book.GetBookCatalogList;
using RalmeNix.JsonModel.Public;
using RalmeNix.JsonModel.ResourceOperate;
using RalmeNix.LaunchMVVM.Command;
using RalmeNix.LaunchMVVM.ViewModel;
using MelroRex.LaunchUtils;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows.Input;

namespace RalmeNix.CommonUIControl.QuestionControl.Controls
{
	/// <summary>
	/// 选择教辅逻辑处理
	/// </summary>
	public class SelectBookCatalogViewModel : ViewModelBase
	{
		//请求参数对象
		private GetAllBookListReq _req;
		//返回结果数据
		private ObservableCollection<BookInfo> _bookList;
		//当前选择的教辅
		private BookInfo _curSelectBook;
		//当前选择的学段
		private CustomComboBoxItem _curSelSection;
		//当前选择的年级
		private CustomComboBoxItem _curSelGrade;
		//当前选择的学科
		private CustomComboBoxItem _curSelSubject;
		//当前选择的学期
		private CustomComboBoxItem _curSelTerm;
		//章节目录
		private List<BookCatalogNode> _catalogList;
		//当前选择的教材版本
		private string _curSelEdition;
		#region 属性  

		/// <summary>
		/// Each successful query assigns a new collection here rather than refilling the old one,
		/// so the Clear before sending only empties the previous instance.
		/// </summary>
		public ObservableCollection<BookInfo> BookList
		{
			get { return _bookList; }
			set
			{
				if (_bookList != value)
				{
					_bookList = value;
					RaisePropertyChanged("BookList");
				}

			}
		}
		/// <summary>
		/// Read only by FindSelectBook, which matches it by bookId against freshly loaded books;
		/// setting it loads no catalog.
		/// </summary>
		public BookInfo CurSelectBook
		{
			get { return _curSelectBook; }
			set
			{
				if (_curSelectBook != value)
				{
					_curSelectBook = value;
					RaisePropertyChanged("CurSelectBook");
				}

			}
		}
		/// <summary>
		/// Null, or a null Value, means no section filter. Its Value goes through ToString, while
		/// the grade, subject and term Values are cast to string and must hold strings.
		/// </summary>
		public CustomComboBoxItem CurSelSection
		{
			get { return _curSelSection; }
			set
			{
				if (_curSelSection != value)
				{
					_curSelSection = value;
					RaisePropertyChanged("CurSelSection");
				}

			}
		}
		public CustomComboBoxItem CurSelGrade
		{
			get { return _curSelGrade; }
			set
			{
				if (_curSelGrade != value)
				{
					_curSelGrade = value;
					RaisePropertyChanged("CurSelGrade");
				}

			}
		}
		public CustomComboBoxItem CurSelSubject
		{
			get { return _curSelSubject; }
			set
			{
				if (_curSelSubject != value)
				{
					_curSelSubject = value;
					RaisePropertyChanged("CurSelSubject");
				}

			}
		}
		public CustomComboBoxItem CurSelTerm
		{
			get { return _curSelTerm; }
			set
			{
				if (_curSelTerm != value)
				{
					_curSelTerm = value;
					RaisePropertyChanged("CurSelTerm");
				}

			}
		}

		/// <summary>
		/// Assigning a list runs it through Bind, so callers may pass a flat list or a finished
		/// tree; a null value would fail in Bind when it reads Count.
		/// </summary>
		public List<BookCatalogNode> CatalogList
		{
			get { return _catalogList; }
			set
			{
				// List does not override Equals, so only the very same instance is skipped; a new
				// list with equal content still rebinds and notifies.
				if (Equals(_catalogList, value)) return;
				_catalogList = Bind(value);
				RaisePropertyChanged("CatalogList");
			}

		}

		/// <summary>
		/// Passed whole as the value of an In condition; null or empty adds no edition filter.
		/// </summary>
		public string CurSelEdition
		{
			get { return _curSelEdition; }
			set
			{
				if (_curSelEdition != value)
				{
					_curSelEdition = value;
					RaisePropertyChanged("CurSelEdition");
				}

			}
		}

		public ICommand MouseDownBookCommand { get; set; }

		public ICommand SelectBook
		{
			get;
			set;
		}
		#endregion
		#region 构造函数
		/// <summary>
		/// Loads the book list at once with no filters, since every selection property is still
		/// null here.
		/// </summary>
		public SelectBookCatalogViewModel()
		{
			SelectBook = new RelayCommand(SelectBookCommand);
			//请求数据
			GetBookData();


		}
		#endregion
		#region 命令
		/// <summary>
		/// 选择教辅
		/// </summary>
		public void SelectBookCommand()
		{
			GetBookData();
		}
		#endregion
		#region 方法
		/// <summary>
		/// 刷新教辅目录
		/// </summary>
		/// <param name="selBook"></param>
		public void RefrashBookCatalog(BookInfo selBook)
		{
			if (selBook != null)
			{
				var req = new GetBookCatalogListReq();
				// A book without a bookId gets no request, and CatalogList keeps its previous
				// content.
				if (selBook.bookId != null)
				{
					req.bookId = selBook.bookId;
					//请求服务
					var bookCatalogListService = BusinessLaunchCommonFactory.GetInstance().GetJsonDataService<GetBookCatalogListReq, GetBookCatalogListRsp>();
					bookCatalogListService.GetJsonData(req, (b, resp, arg3) =>
					{
						
						if (b)
						{
							// resultCode 0 is success; any other code only logs the server message
							// and leaves CatalogList untouched.
							if (resp.serverResult.resultCode == 0) //成功
							{
								//更新章节目录
								List<BookCatalogNode> nodes=new List<BookCatalogNode>();
								if (resp.bookCatalog.catalogList!=null)
								{
									// Each server entry is wrapped in its own node, in server
									// order; Bind links them later, so parents need not come
									// first.
									for (int i = 0; i < resp.bookCatalog.catalogList.Count; i++)
									{
										BookCatalogNode node = new BookCatalogNode()
										{
											CatalogNode = resp.bookCatalog.catalogList[i]
										};
										// Chapters whose parent id equals the selected book's id
										// get their parent id blanked, so that Bind treats them as
										// top-level entries. The check uses selBook, the book
										// whose catalog was requested.
										if (node.CatalogNode.parentCatalogId==selBook.bookId)
										{
											node.CatalogNode.parentCatalogId = "";
										}
										nodes.Add(node);
									}
									
								}
								// Bind builds the tree here, and the setter calls Bind again on
								// the returned roots; every root has an empty parent id, so the
								// second pass returns the same roots.
								CatalogList = Bind(nodes);
							}
							else
							{
								Console.WriteLine("GetBookCatalogList:{0}!", resp.serverResult.resultMessage);
							}
							
						}
						else
						{
							Console.WriteLine("GetBookCatalogList:发生异常!");
						}
					},true);
				}
			}
		}
		/// <summary>
		/// 请求所有教辅列表
		/// </summary>
		public void GetBookData()
		{
			// Asks for page 1 with 10000 books per page, so the whole matching set arrives in one
			// response. The request is rebuilt each time, so no earlier filter lingers.
			_req = new GetAllBookListReq
			{
				searchConditionList = new List<SearchCondition>(),
				pagination = new Pagination
				{
					numPerPage = "10000",
					pageNo = "1"
				},
				searchType = "1"
			};
			if (CurSelSection != null && CurSelSection.Value!=null) //学段
			{
				_req.sectionIds = CurSelSection.Value.ToString();
			}
			if (CurSelSubject!=null && CurSelSubject.Value != null) //学科
			{

				// Subject, grade and term become Equal conditions, each added only when set.
				_req.searchConditionList.Add(new SearchCondition
				{
					key = GetAllBookListReq.SearchKeyEnum.SubjectId.EnumToString(),
					@operator = SearchCondition.OperatorEnum.Equal.EnumToString(),
					value = (string)CurSelSubject.Value
				});
			}
			if (CurSelGrade != null && CurSelGrade.Value != null) //年级
			{

				_req.searchConditionList.Add(new SearchCondition
				{
					key = GetAllBookListReq.SearchKeyEnum.GradeId.EnumToString(),
					@operator = SearchCondition.OperatorEnum.Equal.EnumToString(),
					value = (string)CurSelGrade.Value
				});
			}
			if (CurSelTerm != null && CurSelTerm.Value != null) //学期
			{

				_req.searchConditionList.Add(new SearchCondition
				{
					key = GetAllBookListReq.SearchKeyEnum.TermId.EnumToString(),
					@operator = SearchCondition.OperatorEnum.Equal.EnumToString(),
					value = (string)CurSelTerm.Value
				});
			}
			if (!string.IsNullOrEmpty(CurSelEdition)) //版本
			{

				_req.searchConditionList.Add(new SearchCondition
				{
					key = GetAllBookListReq.SearchKeyEnum.EditionId.EnumToString(),
					@operator = SearchCondition.OperatorEnum.In.EnumToString(),
					value = CurSelEdition
				});
			}

			// Emptied before the request, so the view shows nothing while waiting; if the response
			// carries no bookList, it stays empty.
			if (BookList!=null)
			BookList.Clear();
			//请求服务
			var bookListService = BusinessLaunchCommonFactory.GetInstance().GetJsonDataService<GetAllBookListReq, GetAllBookListRsp>();
			bookListService.GetJsonData(_req, (b, resp, arg3) =>
			{
				if (b)
				{
					if (resp.serverResult.resultCode == 0) //成功
					{
						ObservableCollection<BookInfo> bookInfos=new ObservableCollection<BookInfo>();
						if (resp.bookList != null)
						{
							foreach (var bookInfo in resp.bookList)
							{
								bookInfos.Add(bookInfo);
							}
							BookList = bookInfos;
						}

						// Clearing the old catalog leaves no chapters shown for a book that may no
						// longer be listed; a null CatalogList stays null.
						if (CatalogList !=null)
						{
							CatalogList = new List<BookCatalogNode>();
						}
					}
					else
					{
						// On a server error, the catalog is emptied whether or not it existed, and
						// the message pops up.
						CatalogList = new List<BookCatalogNode>();
						MsgBoxService.ShowPopupMsg(resp.serverResult.resultMessage, true);
					}
				}
			}, true);
		}
		/// <summary>
		/// 查询教辅--选课程页面使用
		/// </summary>
		public void GetBookDataForSelectCourse()
		{
			_req = new GetAllBookListReq
			{
				searchConditionList = new List<SearchCondition>(),
				pagination = new Pagination
				{
					numPerPage = "10000",
					pageNo = "1"
				},
				searchType = "1"
			};
			if (CurSelSection != null && CurSelSection.Value!=null) //学段
			{
				_req.sectionIds = CurSelSection.Value.ToString();
			}
			if (CurSelSubject!=null && CurSelSubject.Value != null) //学科
			{

				_req.searchConditionList.Add(new SearchCondition
				{
					key = GetAllBookListReq.SearchKeyEnum.SubjectId.EnumToString(),
					@operator = SearchCondition.OperatorEnum.Equal.EnumToString(),
					value = (string)CurSelSubject.Value
				});
			}
			if (CurSelGrade != null && CurSelGrade.Value != null) //年级
			{

				_req.searchConditionList.Add(new SearchCondition
				{
					key = GetAllBookListReq.SearchKeyEnum.GradeId.EnumToString(),
					@operator = SearchCondition.OperatorEnum.Equal.EnumToString(),
					value = (string)CurSelGrade.Value
				});
			}
			if (CurSelTerm != null && CurSelTerm.Value != null) //学期
			{

				_req.searchConditionList.Add(new SearchCondition
				{
					key = GetAllBookListReq.SearchKeyEnum.TermId.EnumToString(),
					@operator = SearchCondition.OperatorEnum.Equal.EnumToString(),
					value = (string)CurSelTerm.Value
				});
			}
			if (!string.IsNullOrEmpty(CurSelEdition)) //版本
			{

				_req.searchConditionList.Add(new SearchCondition
				{
					key = GetAllBookListReq.SearchKeyEnum.EditionId.EnumToString(),
					@operator = SearchCondition.OperatorEnum.In.EnumToString(),
					value = CurSelEdition
				});
			}
			if (BookList != null)
				BookList.Clear();
			//请求服务
			var bookListService = BusinessLaunchCommonFactory.GetInstance().GetJsonDataService<GetAllBookListReq, GetAllBookListRsp>();
			bookListService.GetJsonData(_req, (b, resp, arg3) =>
			{
				if (b)
				{
					if (resp.serverResult.resultCode == 0) //成功
					{
						ObservableCollection<BookInfo> bookInfos = new ObservableCollection<BookInfo>();
						if (resp.bookList != null)
						{
							foreach (var bookInfo in resp.bookList)
							{
								bookInfos.Add(bookInfo);
							}
							BookList = bookInfos;
						}

						// Marks the current book inside the new list; unlike GetBookData, this
						// path never resets the catalog, not even on error.
						FindSelectBook();
					}
					else
					{
						MsgBoxService.ShowPopupMsg(resp.serverResult.resultMessage, true);
					}
				}
			}, true);
		}
		public void FindSelectBook()
		{
			// Without a loaded list or a current book, there is nothing to mark.
			if (BookList == null || CurSelectBook == null) return;
			// Every book whose bookId equals the current one is marked, not only the first, and
			// isSelect is never cleared here.
			foreach (BookInfo bookInfo in BookList)
			{
				if (bookInfo.bookId == CurSelectBook.bookId)
				{
					bookInfo.isSelect = true;
				}
			}
		}
		#region  私有方法
		/// <summary>
		/// Depth-first: checks each node, then its whole subtree, before the next sibling, and
		/// returns the first catalogId match or null.
		/// </summary>
		private BookCatalogNode FindDownward(List<BookCatalogNode> nodes, string id)
		{
			if (nodes == null) return null;
			foreach (BookCatalogNode node in nodes)
			{
				if (node.CatalogNode.catalogId == id) return node;
				var retNode = FindDownward(node.Nodes, id);
				if (retNode != null) return retNode;
			}
			return null;


		}
		/// <summary>
		/// 转化树
		/// </summary>
		/// <param name="nodes">待转的树</param>
		/// <returns></returns>
		private List<BookCatalogNode> Bind(List<BookCatalogNode> nodes)
		{
			//转化成树
			var top = new List<BookCatalogNode>();
			// For A (no parent), B (parent A), C (parent B) and D (parent X, absent): A goes to
			// top, B is added under A, C is found through A's children and added under B, and D is
			// dropped.
			for (int i = 0; i < nodes.Count; i++)
			{
				//根目录的时候
				if (string.IsNullOrEmpty(nodes[i].CatalogNode.parentCatalogId)) top.Add(nodes[i]);
				else
				{
					//查找父节点
					BookCatalogNode bookCatalogNodeParent = FindDownward(nodes, nodes[i].CatalogNode.parentCatalogId);
					// Parents are searched in the full flat list, so a child listed before its
					// parent still attaches; an entry whose parent id matches nothing is left out
					// of the tree.
					if (bookCatalogNodeParent != null)
					{
						bookCatalogNodeParent.Nodes.Add(nodes[i]);
						// IsLeaf becomes Visible on every node that gains a child.
						bookCatalogNodeParent.IsLeaf = System.Windows.Visibility.Visible;
					}
				}
			}

			// Only roots are returned; all other nodes are reached through their parents' Nodes.
			return top;
		}
		#endregion
		#endregion



	}
}
