/*
 * Runs MainForm and still reaches Application.Exit if the form throws, since any exception is
 * discarded. ProductInfo reads a product name, issue number, NTEP flag and calibration validity
 * from one XML INI file, once, when it is constructed.
 */
using System;
using System.Windows.Forms;

namespace UgmaIniUpdater
{
	static class Program
	{
		/// <summary>
		/// The main entry point for the application.
		/// </summary>
		[MTAThread]
		static void Main()
		{
			try
			{
                Application.Run(new MainForm());
            }
            catch
            {
            }
			Application.Exit();
		}
	}




    public class ProductInfo
    {
        public readonly String Product;
        public readonly String IssueNumber;
        public readonly bool CalibrationValid;
        public readonly String FileName;
        public readonly bool NTEP_APPROVED;
        /// <summary>
        /// Every field is readonly, so reflecting a changed file needs a new ProductInfo.
        /// </summary>
        public ProductInfo(String TheFileName)
        {
            FileName = TheFileName;
            COMLIB.XML_INI.XML_INI_CLASS XML = new COMLIB.XML_INI.XML_INI_CLASS(TheFileName);
            Product = XML.IniGet("ProductName", "");
            IssueNumber = XML.IniGet("Issue","");
            NTEP_APPROVED = XML.IniGet("NTEP_Approved", false);
            CalibrationValid = XML.IsValidFile("GAC2500-UGMA");
        }
    }
}
