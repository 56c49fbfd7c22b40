/*
 * Three static methods that load a PushReport from FRX bytes, register a data set, enable a data
 * source for each table, prepare the report and return the result as bytes: a saved prepared
 * report, a PDF export or an Excel 2007 export. Each report, stream and exporter is disposed
 * before returning.
 */
using Push;
using FastReport;
using FastReport.Export.Pdf;
using FastReport.Export.OoXML;
using Push.Data;
using System.Data;


namespace SyraZo.Windows
{
	public class WinPrintHelper
	{
		public static byte[] GetFpxVal(string reportName, byte[] frxVal, DataSet set)
        {
        	byte[] result = null;
        	
        	using( var report = new PushReport())
            {
                report.LoadFromString(PTComHelper.FrxToStr(frxVal));
                report.RegisterData(set);
                // Every table was just registered under its own name, so each lookup finds a
                // source to enable before Prepare.
                foreach(DataTable table in set.Tables)
				{
					report.GetDataSource(table.TableName).Enabled = true;
				}
                
                // Only the prepared-report output carries the report name; GetPDF and GetExcel
                // leave it unset.
                report.SetName(reportName);
                
                report.Prepare();
                
                using(var stream = new System.IO.MemoryStream())
                {
                	// Writes the prepared pages in the form PushReport.LoadPrepared reads back.
                	report.SavePrepared(stream);
            	    result = PTComHelper.ToBytes(stream);
                }
            }
        	
        	return result;
        }
        
        /// <summary>
        /// 导出PDF
        /// </summary>
        /// <param name="frxVal"></param>
        /// <param name="set"></param>
        /// <param name="embeddingFonts"></param>
        /// <param name="printOptimized"></param>
        /// <param name="jpegCompression"></param>
        /// <returns></returns>
	    public static byte[] GetPDF(byte[] frxVal, DataSet set, string embeddingFonts,string printOptimized,string jpegCompression)
        {
        	byte[] result = null;
        	
        	using(var report = new PushReport())
            {
            	report.LoadFromString(PTComHelper.FrxToStr(frxVal));
            	report.RegisterData(set);
                foreach(DataTable table in set.Tables)
				{
					report.GetDataSource(table.TableName).Enabled = true;
				}
                
                report.Prepare();
                
                using (var stream = new System.IO.MemoryStream())
                {
                    using (var pdfExport = new PDFExport())
                    {
                    	// Each option is set only when its string is non-empty, so an empty value
                    	// keeps the exporter's default; otherwise IsYes decides whether it is true
                    	// or false.
                    	if(embeddingFonts.IsNotEmpty()) pdfExport.EmbeddingFonts = embeddingFonts.IsYes();
                    	if(printOptimized.IsNotEmpty()) pdfExport.PrintOptimized = printOptimized.IsYes();
                    	if(jpegCompression.IsNotEmpty()) pdfExport.JpegCompression = jpegCompression.IsYes();
                    	
                        pdfExport.Export(report, stream);
                		// The bytes are read out while the stream is still open.
                		result = PTComHelper.ToBytes(stream);
                    }
                }
            }
        	
        	return result;
        }
        
        /// <summary>
        /// 导出EXCEL
        /// </summary>
        /// <param name="frxVal"></param>
        /// <param name="set"></param>
        /// <returns></returns>
	    public static byte[] GetExcel(byte[] frxVal, DataSet set)
        {
        	byte[] result = null;
			
        	using( var report = new PushReport())
            {
                report.LoadFromString(PTComHelper.FrxToStr(frxVal));
                report.RegisterData(set);
                foreach(DataTable table in set.Tables)
				{
					report.GetDataSource(table.TableName).Enabled = true;
				}

                report.Prepare();
                
                using (var stream = new System.IO.MemoryStream())
                {
                    // Uses the exporter's default settings.
                    using (var excel2007Export = new Excel2007Export())
                    {
                        excel2007Export.Export(report, stream);            
            		    result = PTComHelper.ToBytes(stream);
                    }
                }
            }
        	
        	return result;
        }
	}
}
