/*
 * A station screen for scanning parts against a production order and printing their labels. The
 * operator scans an order number, which fills the list of unfinished plan rows and the list of
 * per-part completed counts. The operator then scans a part barcode, which is resolved to a
 * product and then to an assembly part for this station, checked against the order, optionally
 * completed with extra part scans in FrmProScreen3, and saved. Without the vision setting the same
 * scan takes the next serial number, saves, counts, prints and refreshes; with it, printing waits
 * for a SqlDependency change notification that runs AfterScanBarcode1. The zcPartNo, zcPartName,
 * oneBarCode, sn and planID fields carry one scan's data through these steps; a password-gated box
 * reprints labels for earlier scans.
 */
using DBUtility;
using MESClassLibrary.BLL;
using MESClassLibrary.BLL.Log;
using MESClassLibrary.BLL.Mistake247;
using MESClassLibrary.BLL.PunchAndWeld;
using PunchAndWeld.DataSouce;
using System;
using System.Configuration;
using System.Data;
using System.Data.SqlClient;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Tools;

namespace PunchAndWeld
{
    public partial class FrmDoorSill : Form
    {
        /// <summary>
        /// Serial number of the current label, set by ReportInitialize1 and then read by
        /// ReportInitialize, the save in AfterScanBarcode and UpdateZcCodeTime, so it must be
        /// computed before any of them runs.
        /// </summary>
        string sn;

        PunchAdressBLL bll = new PunchAdressBLL();

        public bool IsChangeBox = false;//是否换箱

        public bool IsPass = false;//配置是否通过了计数效验

        private string IsHigh = "1";

        /// <summary>
        /// 获取Grid对象
        /// </summary>
        private gregn6Lib.GridppReport Report = new gregn6Lib.GridppReport();
        /// <summary>
        /// Scanned barcode after a dotted form is merged into one; it is printed as the oneBarCode
        /// label parameter.
        /// </summary>
        string oneBarCode = "";
        /// <summary>
        /// PartNo values of the current order's unfinished plan rows, indexed by row, so finished
        /// rows leave null slots. Before any order is loaded it holds ten nulls, so every part scan
        /// is rejected until an order is scanned.
        /// </summary>
        string[] partNo1 = new string[10];
        /// <summary>
        /// Assembly part chosen for the last scan; it selects the label template and Des value and
        /// marks the highlighted row in listView2. It stays empty when no assembly row matches,
        /// which makes the order check reject the scan.
        /// </summary>
        string zcPartNo = "";
        string planID = "";
        string zcPartName = "";
        /// <summary>
        /// Set to a high or low configuration text at stations ZP75 and ZP76.
        /// </summary>
        string zcHigh = "";
        string stationNo = "";
        /// <summary>
        /// Looked up from stationNo on load; used to filter saved and pending-print records to this
        /// station.
        /// </summary>
        string stationId = "";

        public FrmDoorSill()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Loads this station's settings, starts the clock, puts focus on the order box and, in
        /// vision mode, starts watching the record table for rows to print.
        /// </summary>
        private void FrmDoorSill_Load(object sender, EventArgs e)
        {
            stationNo = ConfigurationManager.AppSettings["StationNo"];
            // label1 shows the station as returned for the configured StationNo.
            label1.Text = ProScreenFunc.GetStation(stationNo);
            stationId = ProScreenFunc.GetStationId(stationNo);
            // Turns off the WinForms check that throws when a control is used from another thread;
            // the clock timer and the database callback here still marshal their UI work through
            // SynchronizingObject and Invoke.
            Control.CheckForIllegalCrossThreadCalls = false;
            Thread t1 = new Thread(new ThreadStart(TimeGo));
            t1.Start();
            textBox4.Visible = false;
            textBox2.TabIndex = 0;
            // Focus goes to the order box first, so the first scanner input is read as an order
            // number.
            textBox2.Select();
            // Only the string "1" turns on vision mode; any other or missing value keeps the
            // print-on-scan flow.
            if (ConfigurationManager.AppSettings["IsHaveVisual"] == "1")
            {
                SqlStart();
            }
        }
        #region 开启时间线程
        /// <summary>
        /// 开启时间线程
        /// </summary>
        private void TimeGo()
        {
            // The thread only creates the timer and then ends. Elapsed events are marshalled to
            // the form's thread.
            System.Timers.Timer aTimer = new System.Timers.Timer();
            aTimer.SynchronizingObject = this;
            // A 500 ms interval refreshes the seconds display at least once a second.
            aTimer.Interval = 500;
            aTimer.Enabled = true;
            aTimer.Elapsed += new System.Timers.ElapsedEventHandler(timer_Tick);
        }
        #endregion
        #region 倒计时Tick事件
        private void timer_Tick(object sender, EventArgs e)
        {
            // label9 doubles as the clock and, through label9_Click, as the exit control.
            label9.Text = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
        }
        #endregion

        /// <summary>
        /// Enter in the order box: a blank entry is refused, InitList loads the order and returns
        /// true when the order must be rejected, and only otherwise InitProduct fills the count
        /// list. Exceptions are logged, not shown.
        /// </summary>
        private void textBox2_KeyDown(object sender, KeyEventArgs e)
        {
            try
            {
                if (e.KeyCode == Keys.Return)
                {
                    if (string.IsNullOrWhiteSpace(textBox2.Text.Trim()))
                    {
                        MessageBox.Show("订单号不能为空！", "提示", MessageBoxButtons.OK);
                        textBox2.SelectAll();
                        textBox2.Focus();
                        return;
                    }
                    if (InitList())
                    {
                        return;
                    }

                    InitProduct();
                }
            }
            catch (Exception ex)
            {
                LogErrBLL.AddInfo(ex.ToString(), MethodBase.GetCurrentMethod());
            }
        }
        /// <summary>
        /// Returns true to mean stop: when the order is not found or every plan row is finished.
        /// listView1 is cleared first, so a rejected order leaves it empty.
        /// </summary>
        private bool InitList()
        {
            Plan247BLL bll = new Plan247BLL();
            int j = 0;
            listView1.Items.Clear();
            DataTable dt = ProScreenFunc.GetPlanInfoByOrderNo(textBox2.Text.Trim());
            if (dt != null && dt.Rows.Count > 0)
            {
                // Reallocated to the row count so indexes match the rows; only unfinished rows are
                // written, leaving nulls for finished ones.
                partNo1 = new string[dt.Rows.Count];
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    // j counts finished rows and can reach the row count only at the last row.
                    // With 3 rows of which 2 are finished, j ends at 2, the third row is listed
                    // and false is returned; only with all 3 finished is the order refused.
                    if (Convert.ToInt32(dt.Rows[i]["IsFinish"].ToString()) == 1)
                    {
                        j++;
                        if (j == dt.Rows.Count)
                        {
                            MessageBox.Show("订单已完成，请扫描其他订单！", "提示", MessageBoxButtons.OK);
                            textBox2.Focus();
                            return true;
                        }
                    }
                    else
                    {
                        partNo1[i] = dt.Rows[i]["PartNo"].ToString();
                        ListViewItem item = new ListViewItem(dt.Rows[i]["OrderNo"].ToString());
                        item.SubItems.Add(dt.Rows[i]["PartNo"].ToString());
                        item.SubItems.Add(dt.Rows[i]["OrderCount"].ToString());
                        item.SubItems.Add(dt.Rows[i]["ProductName"].ToString());
                        listView1.Items.Add(item);
                    }
                }
            }
            else
            {
                MessageBox.Show("订单号不存在，请重新扫描！", "提示", MessageBoxButtons.OK);
                textBox2.SelectAll();
                textBox2.Focus();
                return true;
            }
            return false;
        }

        /// <summary>
        /// Enter in the part box. A blank entry sends focus back to the order box; in vision mode
        /// scanning is blocked while this station still has a product waiting for its label.
        /// </summary>
        private void textBox1_KeyDown(object sender, KeyEventArgs e)
        {
            try
            {
                if (e.KeyCode == Keys.Return)
                {
                    if (string.IsNullOrWhiteSpace(textBox1.Text))
                    {
                        MessageBox.Show("请扫描订单号！", "提示", MessageBoxButtons.OK);
                        textBox2.SelectAll();
                        textBox2.Focus();
                        return;
                    }
                    else
                    {
                        if (ConfigurationManager.AppSettings["IsHaveVisual"] == "1")
                        {
                            if (ProScreenFunc.HaveNotPrint(stationId))
                            {
                                MessageBox.Show("存在未打印标签的产品，不允许扫描！");
                                textBox1.SelectAll();
                                return;
                            }
                        }
                        CheckPartAndProduct();
                    }
                }



            }
            catch (Exception ex)
            {
                LogErrBLL.AddInfo(ex.ToString(), MethodBase.GetCurrentMethod());
            }
        }

        /// <summary>
        /// Merges a dotted barcode, stores it for the label and checks whether it was scanned
        /// before. A repeat needs a confirm and the password before ScanBarcode runs; a first scan
        /// goes straight to ScanBarcode.
        /// </summary>
        public void CheckPartAndProduct()
        {
            // Selecting the text first lets the next scan overwrite it even when this method
            // returns early.
            textBox1.SelectAll();
            string barcode = textBox1.Text.Trim();
            if (barcode.Contains("."))
            {
                barcode = ProScreenFunc.UniteBarCodeToOne(barcode);
            }
            oneBarCode = barcode;

            if (ProScreenFunc.HaveScan(barcode))
            {
                DialogResult MsgBoxResult = MessageBox.Show("条码为" + barcode + "的蒙皮已经冲孔，是否重新冲孔？", "提示", MessageBoxButtons.OKCancel, MessageBoxIcon.Asterisk);//设定按钮，图示

                if (MsgBoxResult == DialogResult.OK)//如果点击“确定”按钮
                {
                    FrmPassWord pass = new FrmPassWord();
                    pass.OkBtnClick += k =>
                    {
                        // The entry and the configured password are both lowercased, so the
                        // comparison ignores case; an empty entry is refused and the dialog stays
                        // open for another try.
                        if (!string.IsNullOrEmpty(k) && k.ToLower() == ConfigurationManager.AppSettings["password"].ToLower())
                        {
                            pass.Close();
                            // ScanBarcode runs from inside the password dialog's button handler,
                            // after Close, so the whole save and print happens before ShowDialog
                            // returns.
                            ScanBarcode(barcode);
                        }
                        else
                        {
                            MessageBox.Show("密码错误,请重新输入！", "提示", MessageBoxButtons.OK);
                        }
                    };
                    pass.ShowDialog();
                }
                else//如果点击“取消”按钮
                {
                    return;
                }
            }
            else
            {
                ScanBarcode(barcode);
            }
        }

        /// <summary>
        /// Resolves the product from the barcode, picks this station's assembly part for it, checks
        /// that part against the loaded order and, once extra parts are scanned or not needed,
        /// saves either with a printed label or for later printing.
        /// </summary>
        private void ScanBarcode(string barcode)
        {
            string zcProductID = "";
            string ProductID = "";
            zcPartNo = "";

            #region 设置小单子信息
            zcProductID = "";
            zcPartName = "";
            zcHigh = "";
            #endregion

            // For these two prefixes only ProductID is looked up; the else branch that holds the
            // matching and saving does not run, so the scan ends there.
            string[] devicePart1 = new string[] { "2200000057", "2200000058" };
            #region 前端部件
            // A barcode shorter than 10 characters throws here, and the exception reaches the
            // caller's catch, where it is logged.
            string barcode1 = barcode.Substring(0, 10);
            if (devicePart1.Contains(barcode1))
            {
                ProductID = ProScreenFunc.GetProductID(barcode1, "");
            }

            #endregion
            else
            {
                #region 尾端找物料
                // Only barcodes not starting with "22" get a product lookup here; the special
                // stock list is matched on the 10-character prefix, otherwise the full barcode is
                // tried and then the prefix. For barcodes starting with "22", ProductID stays
                // empty.
                if (barcode.Substring(0, 2) != "22")
                {
                    string[] SpecialStockNo = ProScreenFunc.GetSpecialStockNo();
                    if (SpecialStockNo.Contains(barcode1))
                    {
                        ProductID = ProScreenFunc.GetProductID(barcode1, "");
                    }
                    else
                    {
                        ProductID = ProScreenFunc.GetProductID(barcode);
                        if (string.IsNullOrWhiteSpace(ProductID))
                        {
                            ProductID = ProScreenFunc.GetProductID(barcode1, "");
                        }
                    }
                }
                #endregion

                #region 面板
                // Picks between high rows (IsHigh "1") and low rows (IsHigh "0") at stations ZP75
                // and ZP76.
                bool IsScan_ = ProScreenFunc.IsScan(barcode);
                DataTable zcDt = ProScreenFunc.GetZCPartInfo(ProductID, stationNo);
                #endregion

                #region 判断扫描的是否是本单的子项零件
                if (zcDt != null && zcDt.Rows.Count > 0)
                {
                    // Each matching row overwrites the previous one, so the last match wins. With
                    // rows A (IsHigh 0) and B (IsHigh 1) at ZP75 and IsScan_ true, B is taken and
                    // marked high; at any other station the last row is taken whatever its IsHigh
                    // value.
                    for (int i = 0; i < zcDt.Rows.Count; i++)
                    {
                        if (stationNo == "ZP75" || stationNo == "ZP76")
                        {
                            if (IsScan_ == true)
                            {
                                if (zcDt.Rows[i]["IsHigh"].ToString() == "1")
                                {
                                    zcPartNo = zcDt.Rows[i]["PartNo"].ToString();
                                    zcProductID = zcDt.Rows[i]["ProductID"].ToString();
                                    zcPartName = zcDt.Rows[i]["ProductName"].ToString();
                                    zcHigh = "高配";
                                }

                            }
                            else
                            {
                                if (zcDt.Rows[i]["IsHigh"].ToString() == "0")
                                {
                                    zcPartNo = zcDt.Rows[i]["PartNo"].ToString();
                                    zcProductID = zcDt.Rows[i]["ProductID"].ToString();
                                    zcPartName = zcDt.Rows[i]["ProductName"].ToString();
                                    zcHigh = "低配";
                                }
                            }
                        }
                        else
                        {
                            zcPartNo = zcDt.Rows[i]["PartNo"].ToString();
                            zcProductID = zcDt.Rows[i]["ProductID"].ToString();
                            zcPartName = zcDt.Rows[i]["ProductName"].ToString();
                        }
                    }
                }
                // The part must be one of the order's unfinished plan parts; this also rejects an
                // empty zcPartNo.
                if (!partNo1.Contains(zcPartNo))
                {
                    MessageBox.Show("订单中无此计划，请检查后再扫描");
                    textBox1.Text = "";
                    textBox1.Focus();
                }
                else
                {
                    // ScanAll is reset first so the save below runs only if FrmProScreen3 has set
                    // ScanResult to true by the time it closes, or no extra parts are needed, and
                    // so no earlier scan's barcodes get saved.
                    ScanAll.ScanResult = false;
                    ScanAll.barCode1 = ScanAll.barCode2 = ScanAll.barCode3 = ScanAll.barCode4 = ScanAll.barCode5 = ScanAll.barCode6 = "";

                    OtherPart otherPart = ProScreenFunc.HaveOtherPart(stationNo, zcProductID);
                    // The extra-parts dialog opens only when at least one of productID3,
                    // productID4 or productID5 is set.
                    if (otherPart != null && (!string.IsNullOrWhiteSpace(otherPart.productID3) || !string.IsNullOrWhiteSpace(otherPart.productID4) || !string.IsNullOrWhiteSpace(otherPart.productID5)))
                    {
                        FrmProScreen3 f3 = new FrmProScreen3(otherPart);
                        f3.ShowDialog();
                    }
                    else
                    {
                        ScanAll.ScanResult = true;
                    }

                    if (ScanAll.ScanResult == true)
                    {
                        // Finds the plan row of this order for the chosen part; the counts and the
                        // save both use it.
                        planID = ProScreenFunc.GetPlanIDByOrderNo(textBox2.Text.Trim(), zcPartNo);
                        #region 保存数据
                        // Without vision the label is printed now; with vision only the record is
                        // saved, and the table change notification later prints it through
                        // AfterScanBarcode1.
                        if (ConfigurationManager.AppSettings["IsHaveVisual"] != "1")
                        {
                            AfterScanBarcode(barcode, zcPartNo, ProductID, zcProductID, planID, stationId);
                        }
                        else
                        {
                            // The shift passed is the order number's first character plus "班"; for
                            // example, an order number starting with "A" gives "A班".
                            ProScreenFunc.SavePartAndProduct(barcode, ProductID, zcProductID, textBox2.Text.Trim(), textBox2.Text.Trim().Substring(0, 1) + "班", planID, stationId, ConfigurationManager.AppSettings["StationDescription"]);
                            ProScreenFunc.SaveZcCode(barcode, zcPartNo);
                        }
                        #endregion
                    }
                }
                #endregion
            }
        }

        /// <summary>
        /// Without a vision station: takes the next serial, saves the record with the other parts'
        /// barcodes, counts the plan, prints the label and shows the new counts.
        /// </summary>
        private void AfterScanBarcode(string barcode, string zcPartNo, string ProductID, string zcProductID, string planID, string stationId)
        {
            // The template is loaded before its parameters are set. ReportInitialize1 must run
            // before the save because it produces sn; the aaa.grf template also gets the
            // parameters set by ReportInitialize.
            bool isAaa1 = LoadReport();
            ReportInitialize1();
            if (!isAaa1)
            {
                ReportInitialize();
            }
            ProScreenFunc.SavePartAndProduct_New(barcode, ProductID, zcProductID, textBox2.Text.Trim(), textBox2.Text.Trim().Substring(0, 1) + "班", planID, sn,
                ScanAll.barCode1, ScanAll.barCode2, ScanAll.barCode3, ScanAll.barCode4, ScanAll.barCode5, ScanAll.barCode6,
                stationId, ConfigurationManager.AppSettings["StationDescription"]);
            ProScreenFunc.SaveZcCode(barcode, zcPartNo);
            // Adds to the plan's completed count before InitProduct reloads the counts, so the
            // refreshed list includes this scan.
            ProScreenFunc.AddCompleteCountAndFinish(planID);
            PrintReport();
            InitProduct();
            textBox1.SelectAll();
            textBox1.Focus();
        }

        #region 打印报表
        /// <summary>
        /// Loads the label template by the reprint's rule: aaa1.grf for the two part prefixes that
        /// carry Des and batch, aaa.grf for the rest. True when aaa1.grf is loaded.
        /// </summary>
        private bool LoadReport()
        {
            bool isAaa1 = zcPartNo.Contains("A2477900588-") || zcPartNo.Contains("A2477900000-");
            // Both templates are read from the application's startup folder.
            Report.LoadFromFile(Application.StartupPath + (isAaa1 ? "\\aaa1.grf" : "\\aaa.grf"));
            return isAaa1;
        }

        private void PrintReport()
        {
            // Printing is skipped unless PrintEnable equals "true" ignoring case; if the setting
            // is missing, ToString throws.
            if (ConfigurationManager.AppSettings["PrintEnable"].ToString().ToLower() == "true")
            {
                Report.Print(false);
            }
        }

        /// <summary>
        /// Fills the aaa.grf parameters from the fields as they are at call time, so it shows a new
        /// serial only when it runs after ReportInitialize1.
        /// </summary>
        private void ReportInitialize()
        {
            Report.ParameterByName("SerialNo").Value = sn;
            Report.ParameterByName("oneBarCode").Value = oneBarCode;
            Report.ParameterByName("zcPartNo").Value = zcPartNo;
            Report.ParameterByName("zcName").Value = zcPartName;
        }
        /// <summary>
        /// Sets the part, name and batch parameters, then takes the last serial for this part and
        /// batch and adds one. An empty result starts at zcPartNo.batch.000001; "P1.B.000041"
        /// becomes "P1.B.000042". After 999999 the counter grows to seven digits, because PadLeft
        /// does not shorten it.
        /// </summary>
        private void ReportInitialize1()
        {
            // A barcode coming from the database in AfterScanBarcode1 may still be dotted, so it
            // is merged again here.
            string ouBarCode = oneBarCode;
            if (ouBarCode.Contains("."))
            {
                ouBarCode = ProScreenFunc.UniteBarCodeToOne(ouBarCode);
            }

            DateTime datetime = DateTime.Now;
            if (zcPartNo.Contains("A2477900588-"))
            {
                Report.ParameterByName("Des").Value = "X247S";
            }
            if (zcPartNo.Contains("A2477900000-"))
            {
                Report.ParameterByName("Des").Value = "H247S";
            }

            Report.ParameterByName("PartNo").Value = zcPartNo;
            Report.ParameterByName("PartName").Value = zcPartName;
            // The batch is the current date as yyMMdd and is also used as the key for the serial
            // lookup below.
            Report.ParameterByName("BatchNo").Value = datetime.ToString("yyMMdd");
            try
            {
                string SerialNo = ProScreenFunc.SerialNo(zcPartNo, datetime.ToString("yyMMdd"));
                string aa = "";
                if (SerialNo == "")
                {
                    aa = zcPartNo + "." + datetime.ToString("yyMMdd") + "." + "000001";
                }
                else
                {
                    aa = SerialNo.Substring(0, SerialNo.Length - 6) + (int.Parse(SerialNo.Substring(SerialNo.Length - 6, 6)) + 1).ToString().PadLeft(6, '0');
                }
                sn = aa;
                Report.ParameterByName("SerialNo").Value = aa;
                // BarCode is the serial, a fixed segment and the date as yyyy/MM/dd.
                Report.ParameterByName("BarCode").Value = aa + ";24;2217;;.0;" + datetime.ToString("yyyy/MM/dd");
                Report.ParameterByName("oneBarCode").Value = ouBarCode;
            }
            catch (Exception)
            {
                MessageBox.Show("连接数据库超时！");
            }

        }
        #endregion

        /// <summary>
        /// Rebuilds the count list from every plan row of the order, finished rows included, and
        /// highlights the row of the last scanned part; before any part scan zcPartNo is empty, so
        /// no row is highlighted.
        /// </summary>
        private void InitProduct()
        {
            try
            {
                int j = 0;
                listView2.Items.Clear();
                DataTable dt = ProScreenFunc.GetPlanInfoByOrderNo(textBox2.Text.Trim());
                if (dt != null && dt.Rows.Count > 0)
                {
                    for (int i = 0; i < dt.Rows.Count; i++)
                    {
                        ListViewItem item = new ListViewItem(dt.Rows[i]["PartNo"].ToString() + "");
                        if (dt.Rows[i]["PartNo"].ToString() == zcPartNo)
                        {
                            item.BackColor = Color.LimeGreen;
                        }
                        item.SubItems.Add(dt.Rows[i]["CompleteCount"].ToString() + "");
                        listView2.Items.Add(item);
                    }
                }
            }
            catch (Exception ex)
            {
                LogErrBLL.AddInfo(ex.ToString(), MethodBase.GetCurrentMethod());
            }
        }
        private void label9_Click(object sender, EventArgs e)
        {
            // Ends the whole process with exit code 0, not only this form.
            System.Environment.Exit(0);//退出程序
        }


        /// <summary>
        /// 补打标签
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void button3_Click(object sender, EventArgs e)
        {
            System.Windows.Forms.DialogResult MsgBoxResult = System.Windows.Forms.MessageBox.Show("是否补打标签？", "提示", System.Windows.Forms.MessageBoxButtons.OKCancel, System.Windows.Forms.MessageBoxIcon.Asterisk);//设定按钮，图示

            if (MsgBoxResult == System.Windows.Forms.DialogResult.OK)//如果点击“确定”按钮
            {
                FrmPassWord pass = new FrmPassWord();
                pass.OkBtnClick += k =>
                {
                    if (!string.IsNullOrEmpty(k) && k.ToLower() == ConfigurationManager.AppSettings["password"].ToLower())
                    {
                        pass.Close();
                        textBox4.Visible = true;
                    }
                    else
                    {
                        MessageBox.Show("密码错误,请重新输入！", "提示", MessageBoxButtons.OK);
                    }
                };
                pass.ShowDialog();
            }
            else
            {
            }
        }

        /// <summary>
        /// Enter reprints the label of an already assembled barcode; Escape, any refusal or an
        /// exception clears and hides the box again.
        /// </summary>
        private void textBox4_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Return)
            {
                try
                {
                    string barcode = textBox4.Text.Trim();
                    if (barcode.Contains("."))
                    {
                        barcode = ProScreenFunc.UniteBarCodeToOne(barcode);
                    }
                    // A barcode with no assembly record has nothing to reprint.
                    DataTable zcDt = ProScreenFunc.GetGh(barcode);
                    if (zcDt == null || zcDt.Rows.Count < 1)
                    {
                        MessageBox.Show("未装配，不能补打标签！");
                        textBox4_DoubleClick(sender, e);
                        return;
                    }
                    // A defect record blocks the reprint when its time is later than the record
                    // from GetHG_New; with no such record the 1900 default applies, so any defect
                    // blocks. Only the first row of each table is compared.
                    DataTable dt = ProScreenFunc.GetBl(barcode);
                    if (dt != null && dt.Rows.Count > 0)
                    {
                        DateTime hgTime = Tools.NumericParse.StringToDateTime("1900-01-01 00:00:00").Value;
                        DataTable hgDt = ProScreenFunc.GetHG_New(barcode);
                        if (hgDt != null && hgDt.Rows.Count > 0)
                        {
                            hgTime = Tools.NumericParse.StringToDateTime(hgDt.Rows[0]["CreateTime"].ToString()).Value;
                        }

                        DateTime blTime = Tools.NumericParse.StringToDateTime(dt.Rows[0]["createTime"].ToString()).Value;
                        if (DateTime.Compare(blTime, hgTime) > 0)
                        {
                            MessageBox.Show("产品不良，不能补打标签！");
                            textBox4_DoubleClick(sender, e);
                            return;
                        }
                    }
                    // The reprint is logged before printing is attempted.
                    LogSysBLL.AddInfo("条码:" + barcode + "补打标签", MethodBase.GetCurrentMethod());
                    string ZcID = zcDt.Rows[0]["ZcID"].ToString();
                    string serialNo = zcDt.Rows[0]["SerialNo"].ToString();

                    ZcPrintLabel zcPrintLabel = ProScreenFunc.GetZcPrintLabel(ZcID);
                    if (zcPrintLabel != null && zcPrintLabel.zcPartNo != null && zcPrintLabel.zcName != null)
                    {
                        #region  打印
                        // With printing disabled nothing prints and the box stays open with its
                        // text.
                        if (ConfigurationManager.AppSettings["PrintEnable"].ToString().ToLower() == "true")
                        {
                            // Same template rule as LoadReport, but a separate report object is
                            // used, so the shared Report field is left untouched.
                            if (zcPrintLabel.zcPartNo.Contains("A2477900588-") || zcPrintLabel.zcPartNo.Contains("A2477900000-"))
                            {
                                string reportPath1 = Application.StartupPath + "\\aaa1.grf";
                                gregn6Lib.GridppReport Report1 = new gregn6Lib.GridppReport();
                                Report1.Register("");
                                Report1.LoadFromFile(reportPath1);
                                if (zcPrintLabel.zcPartNo.Contains("A2477900588-"))
                                {
                                    Report1.ParameterByName("Des").Value = "X247S";
                                }
                                if (zcPrintLabel.zcPartNo.Contains("A2477900000-"))
                                {
                                    Report1.ParameterByName("Des").Value = "H247S";
                                }

                                Report1.ParameterByName("PartNo").Value = zcPrintLabel.zcPartNo;
                                Report1.ParameterByName("PartName").Value = zcPrintLabel.zcName;

                                string aa = zcDt.Rows[0]["SerialNo"].ToString();
                                Report1.ParameterByName("SerialNo").Value = aa;
                                // The stored serial is split on dots and its second segment
                                // becomes the batch; "P1.B.000042" gives "B". Unlike
                                // ReportInitialize1, BarCode here ends with this batch segment and
                                // not with a yyyy/MM/dd date. A serial without a dot throws and
                                // ends in the catch below.
                                string[] aaa = aa.Split('.');
                                Report1.ParameterByName("BarCode").Value = aa + ";24;2217;;.0;" + aaa[1];
                                Report1.ParameterByName("oneBarCode").Value = barcode;
                                Report1.ParameterByName("BatchNo").Value = aaa[1];
                                Report1.Print(false);
                                textBox4.SelectAll();
                            }
                            else
                            {
                                string reportPath1 = Application.StartupPath + "\\aaa.grf";
                                gregn6Lib.GridppReport Report1 = new gregn6Lib.GridppReport();
                                Report1.Register("");
                                Report1.LoadFromFile(reportPath1);
                                Report1.ParameterByName("oneBarCode").Value = barcode;//这里是总成号
                                Report1.ParameterByName("zcPartNo").Value = zcPrintLabel.zcPartNo;
                                Report1.ParameterByName("SerialNo").Value = serialNo;//流水号
                                Report1.ParameterByName("zcName").Value = zcPrintLabel.zcName;
                                Report1.Print(false);
                                textBox4.SelectAll();
                            }
                        }
                        #endregion
                    }
                    else
                    {
                        MessageBox.Show("根据总成号找不到对应名称，请维护基础数据！");
                        textBox4_DoubleClick(sender, e);
                        return;
                    }
                }
                catch (Exception ex)
                {
                    // Any failure is logged and the box is reset.
                    LogErrBLL.AddInfo(ex.ToString(), MethodBase.GetCurrentMethod());
                    textBox4_DoubleClick(sender, e);
                }
            }
            else if (e.KeyCode == Keys.Escape)
            {
                textBox4_DoubleClick(sender, e);
            }
        }

        /// <summary>
        /// Clears and hides the reprint box; the key handler calls it directly as its reset.
        /// </summary>
        private void textBox4_DoubleClick(object sender, EventArgs e)
        {
            textBox4.Text = "";
            textBox4.Visible = false;
        }
        /// <summary>
        /// 初始化SQLdependency
        /// </summary>
        private void SqlStart()
        {
            try
            {
                // The listener for the connection string must be started before any dependency on
                // it can deliver notifications.
                System.Data.SqlClient.SqlDependency.Start(DBUtility.SqlHelper.SqlConnString);

                SqlDependencyWatch();
            }
            catch (Exception ex)
            {
                LogHelper.WriteErrLogBase(ex.ToString(), MethodBase.GetCurrentMethod().Name);
            }
        }

        /// <summary>
        /// Dependency监控表
        /// </summary>
        private void SqlDependencyWatch()
        {
            // A change to the ToVisual column of this table is what triggers a pending label to
            // print.
            string _sql = @"SELECT [ToVisual] FROM [dbo].[tb_Punch_Code_Record]";
            using (SqlConnection conn = new SqlConnection(DBUtility.SqlHelper.SqlConnString))
            {
                using (SqlCommand cmd = new SqlCommand(_sql, conn))
                {
                    //语法
                    cmd.CommandType = System.Data.CommandType.Text;

                    //打开连接
                    conn.Open();

                    //监控
                    System.Data.SqlClient.SqlDependency watcher = new System.Data.SqlClient.SqlDependency(cmd);
                    // The dependency is attached before the command runs, because the subscription
                    // is registered when the command executes.
                    watcher.OnChange += new OnChangeEventHandler(SQLTableOnChange);

                    //输出游标
                    SqlDataReader executeReader = cmd.ExecuteReader();
                }
            }
        }
        /// <summary>
        /// 表修改时调用（执行SQL的那个线程运行）
        /// </summary>
        private void SQLTableOnChange(object sender, SqlNotificationEventArgs e)
        {
            //修改后，再次监控
            try
            {
                // A query notification fires only once, so the watch is set up again before
                // handling this change; a failure here is logged and the pending row is still
                // handled.
                SqlDependencyWatch();
            }
            catch (Exception ex)
            {
                LogHelper.WriteErrLogBase(ex.ToString(), MethodBase.GetCurrentMethod().Name);
            }

            // Runs on the notification's thread; AfterScanBarcode1 marshals its UI and report work
            // itself.
            AfterScanBarcode1();
        }

        /// <summary>
        /// Takes the first row waiting to print for this station, off the UI thread, then sets the
        /// shared fields, gives the label its serial, saves and prints on the UI thread. It returns
        /// quietly when nothing is waiting.
        /// </summary>
        private void AfterScanBarcode1()
        {
            try
            {
                string ID = "";
                string barcode = "";
                string PartNo_ = "";
                string ProductName = "";
                DataTable dt1 = ProScreenFunc.HavePrint(stationId);
                if (dt1 != null && dt1.Rows.Count > 0)
                {
                    ID = dt1.Rows[0]["ID"].ToString();
                    barcode = dt1.Rows[0]["barcode"].ToString();
                }
                else
                {
                    return;
                }
                ///保存数据
                #region ui线程
                this.Invoke(new EventHandler(delegate
                {
                    // Set on the UI thread, where a scan also sets and reads these fields.
                    oneBarCode = barcode;
                    // These fields replace the ones from the last manual scan, so the highlighted
                    // row in listView2 can change after this runs.
                    zcPartNo = dt1.Rows[0]["PartNo"].ToString();
                    zcPartName = dt1.Rows[0]["ProductName"].ToString();
                    planID = dt1.Rows[0]["PlanID"].ToString();
                    string serialNo = "";
                    // Called for the template choice only; its return value is not used here.
                    LoadReport();
                    // Runs before ReportInitialize1, so SerialNo first gets the previous sn;
                    // ReportInitialize1 then replaces SerialNo and oneBarCode with the new values.
                    ReportInitialize();
                    if (ConfigurationManager.AppSettings["IsHaveVisual"] == "1")
                    {
                        //保存打印条码时间
                        ReportInitialize1();
                        // Stores the new serial against the pending row's ID.
                        ProScreenFunc.UpdateZcCodeTime(ID, sn);
                        // Read back from the report, so it equals sn unless ReportInitialize1
                        // failed and kept the old value; outside vision mode it stays empty,
                        // though this path is only set up in vision mode.
                        serialNo = Report.ParameterByName("SerialNo").Value.ToString();
                    }

                    ProScreenFunc.SaveZcData_New(barcode, zcPartNo, serialNo, PlanID: planID, stationID: stationId);
                    PrintReport();
                }));
                #endregion

            }
            catch (Exception ex)
            {
                LogErrBLL.AddInfo(ex.ToString(), MethodBase.GetCurrentMethod());
            }
        }
    }
}
