/*
 * Builds a PushReport for one print or design session. NewPrinter stores the callback to run after
 * printing. InitDesign builds a report for the designer from FRX text, a serialized table
 * dictionary and JSON relations. ExecPrint loads either an FRX template plus a data set, or an
 * already prepared report, and sends it to the printer. Each of these replaces Report, and Dispose
 * disposes whichever report was built last.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Data;
using Push;
using Push.Core;
using Push.BRAVEREN.Json;
using Push.Data;
using Push.Utils;
using FastReport.Utils;

namespace SyraZo.Windows
{
	public class PushPrinter : IDisposable
	{
		/// <summary>
		/// Copied into each PushReport's PrintedAction, so it runs when PrintHelper's ReportPrinted
		/// handler sees that report printed.
		/// </summary>
		private Action<PushReport> SuccessPrinted;
		
		public static PushPrinter NewPrinter(Action<PushReport> successPrinted)
		{
			var pushPrinter = new PushPrinter();
		    pushPrinter.SuccessPrinted = successPrinted;
		    return pushPrinter;
		}

		public bool ShowDialog { get; set; } = false;

        /// <summary>
        /// Private, so instances come only from NewPrinter, which sets the callback.
        /// </summary>
        private PushPrinter()
        {
        }

        public PushReport Report { get; private set; }

		public void InitDesign(string reportName, string frxVal, string frxData, string relationVal)
		{
			// A blank frxVal leaves a new empty report, to which the data, the script template and
			// the relations are still added.
			this.Report = new PushReport();
			if (frxVal.IsNotBlank())
			{
				Report.LoadFromString(frxVal);
			}
			Report.PrintedAction = this.SuccessPrinted;
			
			var relations = new List<DesignRelationData>();
			// The same relation list feeds ToDataSet and the named dictionary relations added
			// further down.
			if(relationVal.IsNotBlank()) relations.AddRange(Push.BRAVEREN.Json.JSON.Deserialize<List<DesignRelationData>>(relationVal));
			
			if (frxData.IsNotBlank())
			{
				var sb = Push.Data.SBinary.Deserialize<Dictionary<string, DataTable>>(Convert.FromBase64String(frxData));
				var set = PTComHelper.ToDataSet(sb, relations);
				
				// Captions are set to the plain column names, so the designer shows those names.
				foreach(DataTable table in set.Tables)
				{
					foreach(DataColumn column in table.Columns)
                    {
                    	column.Caption = string.Format("{0}", column.ColumnName);
                    }
                }
                
                // With no template, the data sources are simply cleared. With a template, each
                // existing source is emptied, deleted and removed, iterating over an ArrayList
                // copy because removal changes the live collection.
                if (frxVal.IsBlank())
				{
					Report.Dictionary.DataSources.Clear();	
				}
				else
				{
					foreach(FastReport.Data.DataSourceBase child in new System.Collections.ArrayList(Report.Dictionary.DataSources))
					{
						child.Clear();
	                    child.Delete();
						Report.RemoveChild(child);
					}	
				}
				
			  	Report.RegisterData(set);
			  	
			  	// Every table was just registered under its own name, so each lookup finds a
			  	// source to enable.
			  	foreach(DataTable table in set.Tables)
			  	{
			  		Report.GetDataSource(table.TableName).Enabled = true;
			  	}
			}
			Report.SetName(reportName);

			// The template appended here is commented out and contains the @HasCode marker, so a
			// report whose script already holds it does not get a second copy.
			if(Report.ScriptText.IndexOf("@HasCode") == -1)
			{
				Report.ScriptText +=  @"
//注：需为数据源区域增加BeforePrint事件，组注脚区域增加BeforePrint事件[@HasCode]
//private int PageLine = 0;//当前打印到的行号
//private int PageMaxRow = 28;//不存在组注脚时的页数据行数（需修改）
//private int GroupFooterMaxRow = 22;//存在组注脚时的页数据行数（需修改）

//private void Data1_BeforePrint(object sender, EventArgs e)
//{
    //int line = (Int32)Report.GetVariableValue(""Row#"");
    //PageLine = line % PageMaxRow;
    //if(PageLine == 1 && line > 1)
    //{
        //Engine.StartNewPage();
    //}
//}
                                                
//private void GroupFooter1_BeforePrint(object sender, EventArgs e)
//{
    //int i = PageLine == 0?GroupFooterMaxRow:PageLine;
    //while(i < GroupFooterMaxRow)
    //{
        //i = i + 1;
        //Engine.ShowBand(Child1);
    //}
//}
";
			}
			
			// Relations are named parent-child, e.g. tables Order and Line give "Order-Line", and
			// are skipped when a relation of that name exists, so reopening a saved template does
			// not duplicate them.
			foreach(DesignRelationData relation in relations)
			{
				string relationName = string.Format("{0}-{1}", relation.ParentTableName, relation.ChildTableName);
				if(Report.Dictionary.Relations.FindByName(relationName) == null)
				{
					var rel = new FastReport.Data.Relation();
					rel.Name = relationName;
					rel.ParentDataSource = Report.Dictionary.DataSources.FindByName(relation.ParentTableName);
					rel.ChildDataSource = Report.Dictionary.DataSources.FindByName(relation.ChildTableName);
					rel.ParentColumns = new string[]{relation.ParentColumn};
					rel.ChildColumns =  new string[]{relation.ChildColumn};
					Report.Dictionary.Relations.Add(rel);
				}
			}
			
			Report.FileName = reportName;
		}

		/// <summary>
		/// 执行打印
		/// </summary>
		/// <param name="request"></param>
		public void ExecPrint(PushPrintRequest request)
		{
			// PntMode 1 prints from an FRX template plus data, and 2 prints an already prepared
			// report; any other value does nothing.
			if(request.PntMode == 1)
			{
				PrintByFrx(request);
			}
			else if(request.PntMode == 2)
			{
				PrintByFpx(request);
			}
		}
		
		/// <summary>
		/// Runs after each mode has created and loaded Report; ShowDialog decides whether the print
		/// dialog appears before printing to request.Printer.
		/// </summary>
		private void SetPushReportData(PushPrintRequest request)
		{
			Report.PrintedAction = this.SuccessPrinted;
			Report.SetName(request.ReportName);
			Report.PrintSettings.Printer = request.Printer;
			Report.TaskID = request.TaskID;
			Report.PrintSettings.ShowDialog = this.ShowDialog;
			Report.FileName = request.ReportName;
		}
		
		private void PrintByFrx(PushPrintRequest request)
		{
			Report = new PushReport();
			if (request.FrxVal.IsNotBlank())
			{
				// FrxVal is Base64 text; the decoded bytes pass through FrxToStr before loading.
				Report.LoadFromString(PTComHelper.FrxToStr(Convert.FromBase64String(request.FrxVal)));
			}
			
			if (request.FrxData.IsNotBlank())
			{
				var ds = Push.Data.SBinary.Deserialize<DataSet>(Convert.FromBase64String(request.FrxData));
				Report.RegisterData(ds);
			}
			
			SetPushReportData(request);
			
			try
			{
				// One stream serves every page, so it is rewound before each image is read. Any
				// exception while setting watermarks is caught, and printing continues.
				if(request.Watermark == "Y") using(var stream = new MemoryStream(request.WatermarkImage))
				{
					foreach (FastReport.ReportPage item in Report.Pages)
                    {
                    	stream.Position = 0;
                        item.Watermark.Enabled = true;
                        item.Watermark.ImageSize = FastReport.WatermarkImageSize.Tile;
                        item.Watermark.ImageTransparency = 0.8f;
                        item.Watermark.Image = System.Drawing.Image.FromStream(stream);
                    }	
				}
			}catch{}
			
			// Prepare builds the pages first, because Print sends prepared pages.
			Report.Prepare();
			Report.Print();
		}
		
		private void PrintByFpx(PushPrintRequest request)
		{
			Report = new PushReport();
            // A blank FpxVal leaves an empty report, which still goes to PrintPrepared.
            if (request.FpxVal.IsNotBlank()) Report.LoadPrepared(Convert.FromBase64String(request.FpxVal));

            SetPushReportData(request);
			
			Report.PrintPrepared();
		}

		/// <summary>
		/// Requires that InitDesign or a known ExecPrint mode has created Report.
		/// </summary>
		public void Dispose()
		{
			this.Report.Dispose();
		}
	}
}
