/*
 * Serves as one static data layer for the station screens: every public method builds SQL text,
 * runs it through DBUtility.SqlHelper on the shared SqlConnString, and hands back a DataTable,
 * string, int or bool. Plans live in tb_Plan_Punch and tb_Plan_Punch_214. Scans raise
 * CompleteCount there, and a plan is closed by setting IsFinish to 3 once CompleteCount reaches
 * OrderCount. Scanned parts are written as rows of tb_Punch_Code_Record and its door-sill, backup
 * and delete variants, which later calls read back by barcode, station, plan or serial. Dotted
 * barcodes are first translated through tb_BarCode by UniteBarCodeToOne before tb_StockIn lookups,
 * and most methods log any exception and return a default such as "", 0, false, an empty table or
 * null, so a failed query looks like an empty answer.
 */
using System;
using System.Linq;
using System.Data;
using Tools;
using MESClassLibrary;
using System.Data.SqlClient;

namespace PunchAndWeld.DataSouce
{
    /// <summary>
    /// All members are static and hold no state between calls. Statements that belong together,
    /// such as the increment and the finish check in AddCompleteCountAndFinish, run as separate
    /// commands with no shared transaction, so the database rows are the only shared state.
    /// </summary>
    public class ProScreenFunc
    {
        /// <summary>
        /// 取得SQL查询结果
        /// </summary>
        /// <param name="sql">TableAdapter查询方法的变量或SQL查询的内容</param>
        /// <returns>DataTable</returns>
        public static DataTable GetResDataTable(string sql)
        {
            // Runs the text with no parameters, so any values must already be inside sql. Unlike
            // most methods here it logs nothing and rethrows, so callers such as GetSpecialStockNo
            // and GetSpecialHybrid must catch. The fresh DataTable is replaced by whatever the
            // helper returns.
            DataTable tableRes = new DataTable();
            try
            {
                tableRes = DBUtility.SqlHelper.GetDataDateTable(DBUtility.SqlHelper.SqlConnString, CommandType.Text, sql);
                return tableRes;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Parameterised overload used by the check methods. It has no catch of its own, so a
        /// failing query propagates into the caller's try block, where it is logged and the
        /// caller's default is returned.
        /// </summary>
        private static DataTable GetResDataTable(string sql, params SqlParameter[] param)
        {
            return DBUtility.SqlHelper.GetDataDateTable(DBUtility.SqlHelper.SqlConnString, CommandType.Text, sql, param);
        }

        /// <summary>
        /// Every parameter built through this helper replaces null with an empty string, so a null
        /// argument is compared as '' rather than as SQL NULL. Example: GetProductID(null, "P1")
        /// searches StockNo = '' or PartNo = 'P1', and a column holding NULL never matches a null
        /// argument.
        /// </summary>
        private static SqlParameter Param(string name, object value)
        {
            return new SqlParameter(name, value ?? "");
        }

        // 取得屏幕信息
        public static DataTable GetProScreen(string stationNo)
        {
            // Picks the plan to show for a station in up to three rounds over tb_Plan_Punch: the
            // newest plan with IsFinish 1, then, only if none, the newest with IsFinish 0, then
            // the newest with IsFinish 2. Plans with IsFinish 3, the value SetPlanComplete and
            // AddCompleteCountAndFinish write, are never chosen. The result holds at most one row,
            // and the empty table created here is returned if the first query throws.
            DataTable dt = new DataTable();
            try
            {
                // The station filter sits on the left-joined tb_Station, so a plan whose part
                // number has no product or no pairing row is dropped and the joins act as inner
                // joins. IsFinish and CreateTime are unqualified, so they resolve to tb_Plan_Punch
                // only while no other joined table has a column of that name.
                string strSql = "\r\n" +
                                    "                                    select top 1 a.ID, d.[Des], a.OrderNo, a.PartNo,b.ProductName,a.OrderCount,a.CompleteCount,a.BadCount, c.ProductID1, c.ProductID2, b.IsHigh\r\n" +
                                    "                                    from tb_Plan_Punch a\r\n" +
                                    "                                    left join tb_Product b\r\n" +
                                    "                                    on a.PartNo = b.PartNo\r\n" +
                                    "                                    left join tb_PunchAndStation c\r\n" +
                                    "                                    on b.ProductID = c.ProductID1\r\n" +
                                    "                                    left join tb_Station d\r\n" +
                                    "                                    on c.StationID = d.StationID\r\n" +
                                    "                                    where d.StationNo = @StationNo\r\n" +
                                    "                                    and IsFinish = 1\r\n" +
                                    "                                    order by CreateTime desc\r\n" +
                                    "                            ";
                dt = DBUtility.SqlHelper.GetDataDateTable(DBUtility.SqlHelper.SqlConnString, CommandType.Text, strSql, Param("@StationNo", stationNo));
                // A null or empty result falls through to the next status. The rounds run in this
                // fixed order, so an IsFinish 1 plan wins over newer plans with IsFinish 0 or 2.
                if (dt == null || dt.Rows.Count < 1)
                {
                    strSql = "\r\n" +
                                    "                                    select top 1 a.ID, d.[Des], a.OrderNo, a.PartNo,b.ProductName,a.OrderCount,a.CompleteCount,a.BadCount, c.ProductID1, c.ProductID2, b.IsHigh\r\n" +
                                    "                                    from tb_Plan_Punch a\r\n" +
                                    "                                    left join tb_Product b\r\n" +
                                    "                                    on a.PartNo = b.PartNo\r\n" +
                                    "                                    left join tb_PunchAndStation c\r\n" +
                                    "                                    on b.ProductID = c.ProductID1\r\n" +
                                    "                                    left join tb_Station d\r\n" +
                                    "                                    on c.StationID = d.StationID\r\n" +
                                    "                                    where d.StationNo =  @StationNo\r\n" +
                                    "                                    and IsFinish = 0\r\n" +
                                    "                                    order by CreateTime desc\r\n" +
                                    "                            ";
                    dt = DBUtility.SqlHelper.GetDataDateTable(DBUtility.SqlHelper.SqlConnString, CommandType.Text, strSql, Param("@StationNo", stationNo));
                }
                // Last round: the newest IsFinish 2 plan. If this finds nothing too, the caller
                // gets whatever this query returned.
                if (dt == null || dt.Rows.Count < 1)
                {
                    // 查最后一件完成的计划
                    strSql = "\r\n" +
                                    "                                    select top 1 a.ID, d.[Des], a.OrderNo, a.PartNo,b.ProductName,a.OrderCount,a.CompleteCount,a.BadCount, c.ProductID1, c.ProductID2, b.IsHigh\r\n" +
                                    "                                    from tb_Plan_Punch a\r\n" +
                                    "                                    left join tb_Product b\r\n" +
                                    "                                    on a.PartNo = b.PartNo\r\n" +
                                    "                                    left join tb_PunchAndStation c\r\n" +
                                    "                                    on b.ProductID = c.ProductID1\r\n" +
                                    "                                    left join tb_Station d\r\n" +
                                    "                                    on c.StationID = d.StationID\r\n" +
                                    "                                    where d.StationNo =  @StationNo\r\n" +
                                    "                                    and IsFinish = 2\r\n" +
                                    "                                    order by CreateTime desc\r\n" +
                                    "                            ";
                    dt = DBUtility.SqlHelper.GetDataDateTable(DBUtility.SqlHelper.SqlConnString, CommandType.Text, strSql, Param("@StationNo", stationNo));
                }

                return dt;
            }
            catch (Exception ex)
            {
                LogHelper.WriteErrLogBase(ex.ToString(), System.Reflection.MethodInfo.GetCurrentMethod().Name);

                return dt;
            }
        }

        // 按计划单号查找详细信息
        public static DataTable GetProScreenPlan(string id, string stationNo, string plan)
        {
            // Moves through one station's plans, starting from the plan whose ID is given. "下一计划"
            // returns the plan created next after it, "上一计划" the one created just before it, and
            // "当前计划" the plan itself. Any other plan value returns the empty table unchanged. Both
            // neighbour searches skip IsFinish 3, so navigation never lands on a plan the finish
            // logic has closed.
            DataTable dt = new DataTable();
            try
            {
                if (plan == "下一计划")
                {
                    string time = "";
                    // The anchor is the given plan's own CreateTime. An unknown ID leaves time
                    // empty.
                    string strTimeSql = " select CreateTime from tb_Plan_Punch where ID = @ID ";
                    DataTable dtTime = DBUtility.SqlHelper.GetDataDateTable(DBUtility.SqlHelper.SqlConnString, CommandType.Text, strTimeSql, Param("@ID", id));
                    if (dtTime != null && dtTime.Rows.Count > 0)
                    {
                        // The anchor is formatted to whole seconds and pushed one second on before
                        // the strict '>' comparison. Example: the current plan was created at
                        // 10:00:00.500, the text becomes 10:00:00, and adding a second gives
                        // 10:00:01. The current plan is not later than that, so it is not returned
                        // as its own next plan. Without the added second it would be, since
                        // 10:00:00.500 > 10:00:00. Plans created later within that same second are
                        // skipped too.
                        time = dtTime.Rows[0][0].ToString();

                        // 时间累加1秒
                        time = NumericParse.StringToDateTime(time).Value.AddSeconds(1).ToString("yyyy-MM-dd HH:mm:ss");
                    }

                    DateTime tempTime = DateTime.Now;
                    // TryParse always assigns its out value. When time is empty or unparsable,
                    // tempTime becomes DateTime.MinValue, not the DateTime.Now it was seeded with,
                    // and the comparison runs against that minimum.
                    DateTime.TryParse(time, out tempTime);
                    // The time enters the SQL as a literal in the fixed 'yyyy-MM-dd HH:mm:ss'
                    // form, while the station number stays a parameter. Ascending order with top 1
                    // yields the nearest later plan at this station.
                    string strSql = "\r\n" +
                                    "                                    select top 1 a.ID, d.[Des], a.OrderNo, a.PartNo,b.ProductName,a.OrderCount,a.CompleteCount,a.BadCount, c.ProductID1, c.ProductID2, b.IsHigh\r\n" +
                                    "                                    from tb_Plan_Punch a\r\n" +
                                    "                                    left join tb_Product b\r\n" +
                                    "                                    on a.PartNo = b.PartNo\r\n" +
                                    "                                    left join tb_PunchAndStation c\r\n" +
                                    "                                    on b.ProductID = c.ProductID1\r\n" +
                                    "                                    left join tb_Station d\r\n" +
                                    "                                    on c.StationID = d.StationID\r\n" +
                                    "                                    where d.StationNo = @StationNo\r\n" +
                                    "                                    and IsFinish <> 3\r\n" +
                                    "                                    and a.CreateTime > '" + tempTime.ToString("yyyy-MM-dd HH:mm:ss") + "'\r\n" +
                                    "                                    order by CreateTime asc\r\n" +
                                    "                            ";
                    dt = DBUtility.SqlHelper.GetDataDateTable(DBUtility.SqlHelper.SqlConnString, CommandType.Text, strSql, Param("@StationNo", stationNo));
                }
                else if (plan == "上一计划")
                {
                    string time = "";
                    string strTimeSql = " select CreateTime from tb_Plan_Punch where ID = @ID ";
                    DataTable dtTime = DBUtility.SqlHelper.GetDataDateTable(DBUtility.SqlHelper.SqlConnString, CommandType.Text, strTimeSql, Param("@ID", id));
                    if (dtTime != null && dtTime.Rows.Count > 0)
                    {
                        // No second is added on this path. The strict '<' against the truncated
                        // time already excludes the current plan, because 10:00:00.500 is not
                        // earlier than 10:00:00. Plans created earlier within that same second are
                        // excluded as well.
                        time = dtTime.Rows[0][0].ToString();
                    }
                    DateTime tempTime = DateTime.Now;
                    DateTime.TryParse(time, out tempTime);
                    // Descending order with top 1 yields the nearest earlier plan at this station,
                    // under the same IsFinish 3 exclusion.
                    string strSql = "\r\n" +
                                    "                                    select top 1 a.ID, d.[Des], a.OrderNo, a.PartNo,b.ProductName,a.OrderCount,a.CompleteCount,a.BadCount, c.ProductID1, c.ProductID2, b.IsHigh\r\n" +
                                    "                                    from tb_Plan_Punch a\r\n" +
                                    "                                    left join tb_Product b\r\n" +
                                    "                                    on a.PartNo = b.PartNo\r\n" +
                                    "                                    left join tb_PunchAndStation c\r\n" +
                                    "                                    on b.ProductID = c.ProductID1\r\n" +
                                    "                                    left join tb_Station d\r\n" +
                                    "                                    on c.StationID = d.StationID\r\n" +
                                    "                                    where d.StationNo = @StationNo\r\n" +
                                    "                                    and IsFinish <> 3\r\n" +
                                    "                                    and a.CreateTime < '" + tempTime.ToString("yyyy-MM-dd HH:mm:ss") + "'\r\n" +
                                    "                                    order by CreateTime desc\r\n" +
                                    "                            ";
                    dt = DBUtility.SqlHelper.GetDataDateTable(DBUtility.SqlHelper.SqlConnString, CommandType.Text, strSql, Param("@StationNo", stationNo));
                }
                else if (plan == "当前计划")
                {
                    // This query has no top 1 and no station filter. It returns one row per
                    // pairing row joined to the plan's product, so a product paired at several
                    // stations yields several rows for the one plan.
                    string strSql = "\r\n" +
                                    "                                    select a.ID, d.[Des], a.OrderNo, a.PartNo,b.ProductName,a.OrderCount,a.CompleteCount,a.BadCount, c.ProductID1, c.ProductID2, b.IsHigh\r\n" +
                                    "                                    from tb_Plan_Punch a\r\n" +
                                    "                                    left join tb_Product b\r\n" +
                                    "                                    on a.PartNo = b.PartNo\r\n" +
                                    "                                    left join tb_PunchAndStation c\r\n" +
                                    "                                    on b.ProductID = c.ProductID1\r\n" +
                                    "                                    left join tb_Station d\r\n" +
                                    "                                    on c.StationID = d.StationID\r\n" +
                                    "                                    where a.ID=@ID\r\n" +
                                    "                            ";
                    dt = DBUtility.SqlHelper.GetDataDateTable(DBUtility.SqlHelper.SqlConnString, CommandType.Text, strSql, Param("@ID", id));
                }
                return dt;
            }
            catch (Exception ex)
            {
                LogHelper.WriteErrLogBase(ex.ToString(), System.Reflection.MethodInfo.GetCurrentMethod().Name);

                return dt;
            }
        }

        /// <summary>
        /// 截取条码---20位(A2548857800-A/21860114001083210001)条码或条码包括卡件号与料号(A2548856401-A.601-001-1000)
        /// </summary>
        /// <param name="code"></param>
        public static void GetCode(string code, out string stockNo, out string batchNo, out string partNo)
        {
            // Splits a scanned code into its parts, reading a code without a dot by position and a
            // dotted code as part number plus batch. All three outputs start as empty strings, so
            // a code that fits neither pattern leaves them empty. A null code throws inside the
            // try, is logged, and also leaves them empty.
            stockNo = "";
            batchNo = "";
            partNo = "";
            try
            {
                if (!code.Contains("."))
                {
                    // Substring(10, 6) needs at least 16 characters; a shorter code is left unsplit.
                    if (code.Length > 15)
                    {
                        // Positional split: the first 10 characters are the stock number and the
                        // next 6 the batch. Anything after the 16th character is ignored and
                        // partNo stays empty. Example: "ABCDEFGHIJ123456XYZ" gives stockNo
                        // "ABCDEFGHIJ" and batchNo "123456".
                        stockNo = code.Substring(0, 10);
                        batchNo = code.Substring(10, 6);
                    }
                }
                else
                {
                    // Dotted form: only the text before the first ';' is used. It is split at '.',
                    // and the first two pieces become partNo and batchNo, while stockNo stays
                    // empty. Example: "P100.B7.X;rest" gives partNo "P100" and batchNo "B7"; the
                    // third piece is ignored.
                    string[] p1 = code.Split(';');
                    if (p1.Length >= 1)
                    {
                        string[] p2 = p1[0].Split('.');
                        if (p2.Length >= 2)
                        {
                            partNo = p2[0];
                            batchNo = p2[1];
                        }
                    }
                }
                // Each successful split is written to the system log with its input and outputs.
                // That log is the only record of how a code was read.
                LogHelper.WriteSysLogBase("[入参]：code=" + code + ";" + " [出参：]" + "stockNo=" + stockNo + "," + "batchNo=" + batchNo + "," + "partNo=" + partNo,
                                            System.Reflection.MethodInfo.GetCurrentMethod().Name);
            }
            catch (Exception ex)
            {
                // Errors are logged twice, to the log manager and to the error log, and then
                // swallowed. The outputs keep whatever they held when the exception happened.
                LogHelper.WriteLogManager(ex, "");
                LogHelper.WriteErrLogBase(ex.ToString(), System.Reflection.MethodInfo.GetCurrentMethod().Name);
            }
        }

        /// <summary>
        /// 根据卡件号与批次获得产品ID
        /// </summary>
        /// <param name="barcode"></param>
        /// <returns></returns>
        public static string GetProductID(string barcode)
        {
            // Resolves a scanned barcode to a ProductID through up to three routes, each tried
            // only when the previous scalar came back null. The routes are the paint code stored
            // for the barcode in tb_StockIn, then the newest inspection record's product text,
            // then the shape of the barcode itself. It returns "" when no route finds a product or
            // any step throws, and logs both the input and the result.
            string pID = "";
            try
            {
                LogHelper.WriteSysLogBase("[一码到底]扫入条码：" + barcode, System.Reflection.MethodInfo.GetCurrentMethod().Name);

                // Dotted codes are swapped for their tb_BarCode counterpart first, so every later
                // lookup in tb_StockIn and tb_InspectResult uses the translated code.
                barcode = UniteBarCodeToOne(barcode);

                // tb_StockIn's paintCode is used here as a tb_Product part number. The subquery's
                // top 1 has no ORDER BY, so when one barcode has several stock rows the server
                // picks which paint code is used.
                string strSql1 = " select ProductID \r\n" +
                                  "                                  from tb_Product\r\n" +
                                  "                                  where partNo = ( select top 1 paintCode from tb_StockIn where barcode = @Barcode ) ";
                object obj = DBUtility.SqlHelper.ExecuteScalar(DBUtility.SqlHelper.SqlConnString, CommandType.Text, strSql1, Param("@Barcode", barcode));
                if (obj != null) pID = obj.ToString();
                else
                {
                    // Second route: the newest inspection result for the barcode, ordered by
                    // createtime.
                    string strSql = " select top 1 productInfo\r\n" +
                                      "                                      from tb_InspectResult\r\n" +
                                      "                                      where barcode = @Barcode\r\n" +
                                      "                                      order by createtime desc ";
                    object obj1 = DBUtility.SqlHelper.ExecuteScalar(DBUtility.SqlHelper.SqlConnString, CommandType.Text, strSql, Param("@Barcode", barcode));
                    if (obj1 != null)
                    {
                        string partNo = "";
                        // productInfo is split on the full-width comma '，', not the ASCII one, and
                        // needs at least three fields; the third is used as a suffix. Example:
                        // productInfo "a，b，C1" and a product whose partNo is "X100-P" build "X100"
                        // + "-" + "C1" = "X100-C1", which is then looked up as a part number.
                        string[] resArr = obj1.ToString().Split('，');
                        if (resArr.Length >= 3)
                        {
                            partNo = resArr[2];
                            string sqlSql2 = @" select partNo from tb_Product where stockNo = @StockNo ";
                            // The stock number is taken as the barcode's first 10 characters. A
                            // shorter barcode makes Substring throw, and the catch returns the
                            // empty pID.
                            object obj2 = DBUtility.SqlHelper.ExecuteScalar(DBUtility.SqlHelper.SqlConnString, CommandType.Text, sqlSql2, Param("@StockNo", barcode.Substring(0, 10)));
                            if (obj2 != null)
                            {
                                string basePartNo = obj2.ToString();
                                // Replace removes every occurrence of "-P" in the base part
                                // number, not only one at the end.
                                string partNoNew = basePartNo.Replace("-P", "") + "-" + partNo;
                                string strSql12 = " select ProductID \r\n" +
                                  "                                  from tb_Product\r\n" +
                                  "                                  where partNo = @PartNo ";
                                object obj12 = DBUtility.SqlHelper.ExecuteScalar(DBUtility.SqlHelper.SqlConnString, CommandType.Text, strSql12, Param("@PartNo", partNoNew));
                                if (obj12 != null)
                                {
                                    pID = obj12.ToString();
                                }
                            }
                        }
                    }
                    else
                    {
                        // Last route, used only when there is no inspection record. The stock
                        // number is the text before the first '/' or, failing that, before the
                        // first '.'. The dot case is reached only when the translation above left
                        // the code dotted. A 20-character code with neither separator gives its
                        // first 10 characters as a StockNo, and any other code is used whole.
                        string stockNo = "";
                        string batchNo = "";
                        if (barcode.Contains("/"))
                        {
                            string[] tmp = barcode.Split('/');
                            stockNo = tmp[0];
                        }
                        else if (barcode.Contains("."))
                        {
                            string[] tmp = barcode.Split('.');
                            stockNo = tmp[0];
                        }
                        else if (barcode.Length == 20)
                        {
                            batchNo = barcode.Substring(0, 10);
                        }
                        else
                        {
                            stockNo = barcode;
                        }
                        string strSql0 = "";
                        // A non-empty stockNo is matched against tb_Product.partNo, while the
                        // 20-character case matches StockNo. Both parameters are always passed,
                        // and the chosen SQL text uses only the one it names. Example: "P100/xyz"
                        // looks up partNo "P100", while "ABCDEFGHIJKLMNOPQRST" looks up StockNo
                        // "ABCDEFGHIJ".
                        if (stockNo != "")
                        {
                            strSql0 = "select ProductID \r\n" +
                                      "                                  from tb_Product\r\n" +
                                      "                                  where partNo = @PartNo";
                        }
                        else
                        {
                            strSql0 = "select ProductID \r\n" +
                                      "                                  from tb_Product\r\n" +
                                      "                                  where StockNo = @StockNo";
                        }
                        object obj0 = DBUtility.SqlHelper.ExecuteScalar(DBUtility.SqlHelper.SqlConnString, CommandType.Text, strSql0, Param("@PartNo", stockNo), Param("@StockNo", batchNo));
                        if (obj0 != null)
                        {
                            pID = obj0.ToString();
                        }
                    }
                }

                LogHelper.WriteSysLogBase("[一码到底]传出ProductID2：" + pID, System.Reflection.MethodInfo.GetCurrentMethod().Name);

                return pID;
            }
            catch (Exception ex)
            {
                LogHelper.WriteErrLogBase(ex.ToString(), System.Reflection.MethodInfo.GetCurrentMethod().Name);

                return pID;
            }
        }

        /// <summary>
        /// 根据卡件号与批次获得产品ID
        /// </summary>
        /// <param name="stockNo"></param>
        /// <param name="partNo"></param>
        /// <returns></returns>
        public static string GetProductID(string stockNo, string partNo)
        {
            // Matches a product on either key: a hit on StockNo or on PartNo is enough. When
            // several rows match, the scalar is the first ProductID the server returns. A null key
            // becomes '' through Param, so passing only one key still searches the other against
            // an empty string.
            string pID = "";
            try
            {
                string strSql = " select ProductID from tb_Product where StockNo = @StockNo or PartNo = @PartNo ";
                object obj = DBUtility.SqlHelper.ExecuteScalar(DBUtility.SqlHelper.SqlConnString, CommandType.Text, strSql, Param("@StockNo", stockNo), Param("@PartNo", partNo));
                if (obj != null)
                {
                    pID = obj.ToString();
                }
                return pID;
            }
            catch (Exception ex)
            {
                LogHelper.WriteErrLogBase(ex.ToString(), System.Reflection.MethodInfo.GetCurrentMethod().Name);

                return pID;
            }
        }

        /// <summary>
        /// 根据料号获得产品ID
        /// </summary>
        /// <param name="partNo"></param>
        /// <returns></returns>
        public static string GetProductIDByPartNo(string partNo)
        {
            // Exact PartNo lookup that returns the ProductID as text. It returns "" when no row
            // matches or the query fails.
            string pID = "";
            try
            {
                string strSql = " select ProductID from tb_Product where  PartNo = @PartNo ";
                object obj = DBUtility.SqlHelper.ExecuteScalar(DBUtility.SqlHelper.SqlConnString, CommandType.Text, strSql, Param("@PartNo", partNo));
                if (obj != null)
                {
                    pID = obj.ToString();
                }
                return pID;
            }
            catch (Exception ex)
            {
                LogHelper.WriteErrLogBase(ex.ToString(), System.Reflection.MethodInfo.GetCurrentMethod().Name);

                return pID;
            }
        }

        /// <summary>
        /// 21条码转成罗博条码
        /// </summary>
        /// <returns></returns>
        public static string TransToBarCodeOne(string barcode)
        {
            // Maps a code to its OneBarCode, first from the local tb_BarCode table and only then
            // from a v_Code view reached by a four-part name on another server. The input is
            // returned unchanged when neither has a match or either query throws, so a caller
            // cannot tell "not found" from "failed".
            string barCodeTo = barcode;
            try
            {
                string strSql = "\r\n" +
                                "                                SELECT TOP 1 OneBarCode FROM tb_BarCode WHERE BarCode = @BarCode\r\n" +
                                "                            ";
                object obj = DBUtility.SqlHelper.ExecuteScalar(DBUtility.SqlHelper.SqlConnString, CommandType.Text, strSql, Param("@BarCode", barcode));
                if (obj != null)
                {
                    barCodeTo = obj.ToString();
                }
                else
                {
                    string strSqlBbmQAD = @" SELECT TOP 1 OneBarCode FROM [10.60.101.60].[WELVENEX1].[dbo].[v_Code] where BarCode = @BarCode ";
                    object objBbmQAD = DBUtility.SqlHelper.ExecuteScalar(DBUtility.SqlHelper.SqlConnString, CommandType.Text, strSqlBbmQAD, Param("@BarCode", barcode));
                    if (objBbmQAD != null)
                    {
                        barCodeTo = objBbmQAD.ToString();
                    }
                }
                return barCodeTo;
            }
            catch (Exception ex)
            {
                LogHelper.WriteErrLogBase(ex.ToString(), System.Reflection.MethodInfo.GetCurrentMethod().Name);
                return barCodeTo;
            }
        }

        /// <summary>
        /// 将21条码 转成融合码
        /// </summary>
        /// <param name="barcode"></param>
        /// <returns></returns>
        public static string UniteBarCodeToOne(string barcode)
        {
            // Only codes containing a dot are translated; null, blank and dot-free codes come back
            // as given. Example: "P100.B7" returns its tb_BarCode OneBarCode if one exists,
            // otherwise "P100.B7" itself. GetProductID and SaveZcCode call this before touching
            // tb_StockIn.
            string unitedBarcode = barcode;
            if (string.IsNullOrWhiteSpace(barcode)) return unitedBarcode;
            if (barcode.Contains("."))
            {
                unitedBarcode = TransToBarCodeOne(barcode);
            }
            return unitedBarcode;
        }

        /// <summary>
        /// 判断产品和配件是否一致
        /// </summary>
        /// <param name="pid1"></param>
        /// <param name="pid2"></param>
        /// <returns></returns>
        public static bool CheckPartAndProduct(string pid1, string pid2)
        {
            // True only when a tb_PunchAndStation row pairs exactly this ProductID1 with this
            // ProductID2, at any station; CheckPartAndProduct_1 also requires the station. Errors,
            // including those thrown by the private query helper, give false.
            bool flag = false;
            try
            {
                string strSql = " select * from tb_PunchAndStation where ProductID1 = @ProductID1 and ProductID2 = @ProductID2 ";
                DataTable dt = ProScreenFunc.GetResDataTable(strSql, Param("@ProductID1", pid1), Param("@ProductID2", pid2));
                if (dt != null && dt.Rows.Count > 0)
                {
                    flag = true;
                }
                else
                {
                    flag = false;
                }

                return flag;
            }
            catch (Exception ex)
            {
                LogHelper.WriteErrLogBase(ex.ToString(), System.Reflection.MethodInfo.GetCurrentMethod().Name);

                return flag;
            }
        }

        /// <summary>
        ///  数量加1
        /// </summary>
        /// <param name="ID"></param>
        /// <returns></returns>
        public static int AddCompleteCount(string ID)
        {
            // Returns the number of rows updated: 1 for a known plan ID, 0 for an unknown one or
            // on error. The increment happens inside the update, so each concurrent call adds one.
            // Unlike AddCompleteCountAndFinish it never closes the plan; SetPlanComplete does that
            // separately.
            int res = 0;
            try
            {
                string strSql = " update tb_Plan_Punch set CompleteCount = CompleteCount + 1 where ID = @ID ";

                res = DBUtility.SqlHelper.ExecuteNonQuery(DBUtility.SqlHelper.SqlConnString, CommandType.Text, strSql, Param("@ID", ID));

                return res;
            }
            catch (Exception ex)
            {
                LogHelper.WriteErrLogBase(ex.ToString(), System.Reflection.MethodInfo.GetCurrentMethod().Name);

                return res;
            }
        }

        /// <summary>
        ///  数量减1
        /// </summary>
        /// <param name="ID"></param>
        /// <returns></returns>
        public static int SubCompleteCount(string ID)
        {
            // Takes back one completion in a single update. The SQL has no floor, so a plan at 0
            // goes to -1. It does not change IsFinish, so a plan already at 3 stays closed.
            int res = 0;
            try
            {
                string strSql = " update tb_Plan_Punch set CompleteCount = CompleteCount - 1 where ID = @ID ";

                res = DBUtility.SqlHelper.ExecuteNonQuery(DBUtility.SqlHelper.SqlConnString, CommandType.Text, strSql, Param("@ID", ID));

                return res;
            }
            catch (Exception ex)
            {
                LogHelper.WriteErrLogBase(ex.ToString(), System.Reflection.MethodInfo.GetCurrentMethod().Name);

                return res;
            }
        }

        /// <summary>
        ///  不良数量加1
        /// </summary>
        /// <param name="ID"></param>
        /// <returns></returns>
        public static int AddBadCount(string ID)
        {
            // Adds one reject to the plan and leaves CompleteCount as it is. AddBadCount_1, on the
            // 214 plan table, instead moves one piece from complete to bad.
            int res = 0;
            try
            {
                string strSql = " update tb_Plan_Punch set BadCount = BadCount + 1 where ID = @ID ";

                res = DBUtility.SqlHelper.ExecuteNonQuery(DBUtility.SqlHelper.SqlConnString, CommandType.Text, strSql, Param("@ID", ID));

                return res;
            }
            catch (Exception ex)
            {
                LogHelper.WriteErrLogBase(ex.ToString(), System.Reflection.MethodInfo.GetCurrentMethod().Name);

                return res;
            }
        }

        /// <summary>
        ///  不良数量减1
        /// </summary>
        /// <param name="ID"></param>
        /// <returns></returns>
        public static int SubBadCount(string ID)
        {
            // Removes one reject and returns the updated row count. As with SubCompleteCount, the
            // SQL sets no lower bound on BadCount.
            int res = 0;
            try
            {
                string strSql = " update tb_Plan_Punch set BadCount = BadCount - 1 where ID = @ID ";

                res = DBUtility.SqlHelper.ExecuteNonQuery(DBUtility.SqlHelper.SqlConnString, CommandType.Text, strSql, Param("@ID", ID));

                return res;
            }
            catch (Exception ex)
            {
                LogHelper.WriteErrLogBase(ex.ToString(), System.Reflection.MethodInfo.GetCurrentMethod().Name);

                return res;
            }
        }

        /// <summary>
        /// 设置计划完成
        /// </summary>
        /// <param name="ID"></param>
        public static void SetPlanComplete(string ID)
        {
            // Closes a plan only when it has reached its order quantity. The batch copies the ID
            // into a local, reads OrderCount and CompleteCount, and sets IsFinish to 3 when
            // OrderCount <= CompleteCount. Example: OrderCount 100 with CompleteCount 100 or 101
            // closes it, while 99 leaves it open. An unknown ID leaves both values NULL, the
            // comparison is not true, and nothing changes. Nothing is returned, so callers check
            // afterwards with CheckPlanCompleted.
            try
            {
                string strSql = "declare @a int;\r\n" +
                                "                                declare @b int;\r\n" +
                                "                                declare @ID varchar(50);\r\n" +
                                "                                set @ID = @PlanID;\r\n" +
                                "                                set @a = (select orderCount from tb_Plan_Punch where ID = @ID);\r\n" +
                                "                                set @b = (select CompleteCount from tb_Plan_Punch where ID = @ID);\r\n" +
                                "                                if @a <= @b\r\n" +
                                "                                begin update tb_Plan_Punch set IsFinish = 3 where ID = @ID\r\n" +
                                "                                end;";
                DBUtility.SqlHelper.ExecuteNonQuery(DBUtility.SqlHelper.SqlConnString, CommandType.Text, strSql, Param("@PlanID", ID));
            }
            catch (Exception ex)
            {
                LogHelper.WriteErrLogBase(ex.ToString(), System.Reflection.MethodInfo.GetCurrentMethod().Name);
            }
        }

        /// <summary>
        /// 检查计划是否完成
        /// </summary>
        /// <param name="ID"></param>
        public static bool CheckPlanCompleted(string ID)
        {
            // Reports whether the plan's IsFinish reads exactly "3", the value the finish logic
            // writes. Any other status, an unknown ID or an error gives false.
            bool flag = false;
            try
            {
                string strSql = "\r\n" +
                                 " select IsFinish from tb_Plan_Punch where ID = @ID\r\n" +
                                "                            ";
                object obj = DBUtility.SqlHelper.ExecuteScalar(DBUtility.SqlHelper.SqlConnString, CommandType.Text, strSql, Param("@ID", ID));
                if (obj != null)
                {
                    string res = obj.ToString();
                    if (res == "3")
                    {
                        flag = true;
                    }
                    else
                    {
                        flag = false;
                    }
                }

                return flag;
            }
            catch (Exception ex)
            {
                LogHelper.WriteErrLogBase(ex.ToString(), System.Reflection.MethodInfo.GetCurrentMethod().Name);

                return flag;
            }
        }

        ///
        /// 保存刻印记录
        /// 
        public static int SavePartAndProduct(string barcode, string BcpID, string ZcID, string OrderNo, string WorkClass, string planID, string stationId, string description)
        {
            // Writes one record of a scanned part against a plan and station. ID comes from
            // newid() and CreateTime from the server's getdate(), so the client clock plays no
            // part. Null arguments are stored as empty strings through Param. It returns 1 when
            // inserted and 0 on error. HaveScan, GetPlanIDByBarcode, GetGh and CompleteQty later
            // read this row.
            int res = 0;
            try
            {
                string strSql = " \r\n" +
                                "                                INSERT INTO [dbo].[tb_Punch_Code_Record]\r\n" +
                                "                                                   ([ID]\r\n" +
                                "                                                   ,[barcode]\r\n" +
                                "                                                   ,[BcpID]\r\n" +
                                "                                                   ,[ZcID]\r\n" +
                                "                                                   ,[OrderNo]\r\n" +
                                "                                                   ,[WorkClass]\r\n" +
                                "                                                   ,[CreateTime], PlanID,StationId,StationDescription)\r\n" +
                                "                                             VALUES\r\n" +
                                "                                                   ((select newid())\r\n" +
                                "                                                   ,@Barcode\r\n" +
                                "                                                   ,@BcpID\r\n" +
                                "                                                   ,@ZcID\r\n" +
                                "                                                   ,@OrderNo\r\n" +
                                "                                                   ,@WorkClass\r\n" +
                                "                                                   ,(select getdate()), " +
                                "@PlanID,@StationId,@Description)\r\n" +
                                "                            ";
                res = DBUtility.SqlHelper.ExecuteNonQuery(DBUtility.SqlHelper.SqlConnString, CommandType.Text, strSql,
                    Param("@Barcode", barcode), Param("@BcpID", BcpID), Param("@ZcID", ZcID), Param("@OrderNo", OrderNo),
                    Param("@WorkClass", WorkClass), Param("@PlanID", planID), Param("@StationId", stationId), Param("@Description", description));

                return res;
            }
            catch (Exception ex)
            {
                LogHelper.WriteErrLogBase(ex.ToString(), System.Reflection.MethodInfo.GetCurrentMethod().Name);

                return res;
            }
        }

        ///
        /// 保存刻印记录
        /// 
        public static int SavePartAndProduct1(string barcode, string BcpID, string ZcID, string OrderNo, string WorkClass, string planID, string SerialNo,string stationID, string description)
        {
            // Same insert as SavePartAndProduct with a SerialNo column added. SerialNo later finds
            // the newest serial by prefix among these rows.
            int res = 0;
            try
            {
                string strSql = " \r\n" +
                                "                                INSERT INTO [dbo].[tb_Punch_Code_Record]\r\n" +
                                "                                                   ([ID]\r\n" +
                                "                                                   ,[barcode]\r\n" +
                                "                                                   ,[BcpID]\r\n" +
                                "                                                   ,[ZcID]\r\n" +
                                "                                                   ,[OrderNo]\r\n" +
                                "                                                   ,[WorkClass]\r\n" +
                                "                                                   ,[CreateTime], PlanID,SerialNo,StationId,StationDescription)\r\n" +
                                "                                             VALUES\r\n" +
                                "                                                   ((select newid())\r\n" +
                                "                                                   ,@Barcode\r\n" +
                                "                                                   ,@BcpID\r\n" +
                                "                                                   ,@ZcID\r\n" +
                                "                                                   ,@OrderNo\r\n" +
                                "                                                   ,@WorkClass\r\n" +
                                "                                                   ,(select getdate()), @PlanID,@SerialNo,@StationId,@Description)\r\n" +
                                "                            ";
                res = DBUtility.SqlHelper.ExecuteNonQuery(DBUtility.SqlHelper.SqlConnString, CommandType.Text, strSql,
                    Param("@Barcode", barcode), Param("@BcpID", BcpID), Param("@ZcID", ZcID), Param("@OrderNo", OrderNo),
                    Param("@WorkClass", WorkClass), Param("@PlanID", planID), Param("@SerialNo", SerialNo), Param("@StationId", stationID), Param("@Description", description));

                return res;
            }
            catch (Exception ex)
            {
                LogHelper.WriteErrLogBase(ex.ToString(), System.Reflection.MethodInfo.GetCurrentMethod().Name);

                return res;
            }
        }

        ///
        /// 保存刻印记录
        /// 
        public static int SavePartAndProduct2(string barcode, string BcpID, string ZcID, string OrderNo, string WorkClass, string planID, string SerialNo,string stationId, string description)
        {
            // Same text and parameters as SavePartAndProduct1, writing the same columns of
            // tb_Punch_Code_Record.
            int res = 0;
            try
            {
                string strSql = " \r\n" +
                                "                                INSERT INTO [dbo].[tb_Punch_Code_Record]\r\n" +
                                "                                                   ([ID]\r\n" +
                                "                                                   ,[barcode]\r\n" +
                                "                                                   ,[BcpID]\r\n" +
                                "                                                   ,[ZcID]\r\n" +
                                "                                                   ,[OrderNo]\r\n" +
                                "                                                   ,[WorkClass]\r\n" +
                                "                                                   ,[CreateTime], PlanID,SerialNo,StationId,StationDescription)\r\n" +
                                "                                             VALUES\r\n" +
                                "                                                   ((select newid())\r\n" +
                                "                                                   ,@Barcode\r\n" +
                                "                                                   ,@BcpID\r\n" +
                                "                                                   ,@ZcID\r\n" +
                                "                                                   ,@OrderNo\r\n" +
                                "                                                   ,@WorkClass\r\n" +
                                "                                                   ,(select getdate()), @PlanID,@SerialNo,@StationId,@Description)\r\n" +
                                "                            ";
                res = DBUtility.SqlHelper.ExecuteNonQuery(DBUtility.SqlHelper.SqlConnString, CommandType.Text, strSql,
                    Param("@Barcode", barcode), Param("@BcpID", BcpID), Param("@ZcID", ZcID), Param("@OrderNo", OrderNo),
                    Param("@WorkClass", WorkClass), Param("@PlanID", planID), Param("@SerialNo", SerialNo), Param("@StationId", stationId), Param("@Description", description));

                return res;
            }
            catch (Exception ex)
            {
                LogHelper.WriteErrLogBase(ex.ToString(), System.Reflection.MethodInfo.GetCurrentMethod().Name);

                return res;
            }
        }

        public static int CompleteQty(string stationId)
        {
            // Counts today's records for the station, reading with NOLOCK so the count does not
            // wait on writers. The bounds use the client's date, while CreateTime is set by the
            // server's getdate(). The window runs from 00:00:00 to 23:59:59 inclusive, so a record
            // stamped 23:59:59.500 is past the end bound and not counted. It returns 0 when there
            // are none or the query fails.
            int count = 0;
            try
            { 
                string starttime = DateTime.Now.ToString("yyyy-MM-dd") + " 00:00:00";
                string endtime = DateTime.Now.ToString("yyyy-MM-dd") + " 23:59:59";

                string strSql = "select count(ID) as qty from tb_Punch_Code_Record WITH(NOLOCK) " +
                                  "where StationId=@StationId and CreateTime between '" + starttime + "' and '" + endtime + "'";
                DataTable dt = DBUtility.SqlHelper.GetDataDateTable(DBUtility.SqlHelper.SqlConnString, CommandType.Text, strSql, Param("@StationId", stationId));
                if (dt != null && dt.Rows.Count > 0)
                {
                    count = int.Parse(dt.Rows[0]["qty"].ToString());
                }
            }
            catch (Exception ex)
            {
                LogHelper.WriteErrLogBase(ex.ToString(), System.Reflection.MethodInfo.GetCurrentMethod().Name);
            }
            return count;
        }

        ///
        /// 保存备份刻印记录
        /// 
        public static int SavePartAndProductBF(string barcode, string BcpID, string ZcID, string OrderNo, string WorkClass, string planID)
        {
            // Writes the core fields to tb_Punch_Code_Record_BF, without serial or station
            // columns. It does not touch the main record table, so a caller wanting both rows
            // calls both methods.
            int res = 0;
            try
            {
                string strSql = " \r\n" +
                                "                                INSERT INTO [dbo].[tb_Punch_Code_Record_BF]\r\n" +
                                "                                                   ([ID]\r\n" +
                                "                                                   ,[barcode]\r\n" +
                                "                                                   ,[BcpID]\r\n" +
                                "                                                   ,[ZcID]\r\n" +
                                "                                                   ,[OrderNo]\r\n" +
                                "                                                   ,[WorkClass]\r\n" +
                                "                                                   ,[CreateTime], PlanID)\r\n" +
                                "                                             VALUES\r\n" +
                                "                                                   ((select newid())\r\n" +
                                "                                                   ,@Barcode\r\n" +
                                "                                                   ,@BcpID\r\n" +
                                "                                                   ,@ZcID\r\n" +
                                "                                                   ,@OrderNo\r\n" +
                                "                                                   ,@WorkClass\r\n" +
                                "                                                   ,(select getdate()), @PlanID)\r\n" +
                                "                            ";
                res = DBUtility.SqlHelper.ExecuteNonQuery(DBUtility.SqlHelper.SqlConnString, CommandType.Text, strSql,
                    Param("@Barcode", barcode), Param("@BcpID", BcpID), Param("@ZcID", ZcID), Param("@OrderNo", OrderNo),
                    Param("@WorkClass", WorkClass), Param("@PlanID", planID));

                return res;
            }
            catch (Exception ex)
            {
                LogHelper.WriteErrLogBase(ex.ToString(), System.Reflection.MethodInfo.GetCurrentMethod().Name);

                return res;
            }
        }

        // 按日期查找计划单
        public static DataTable QueryPlanDetail(string starttime, string endtime, string stationNo)
        {
            // Lists a station's plans created from the start of starttime's day to the end of
            // endtime's day, oldest first, leaving out IsFinish 3. The two strings get " 00:00:00"
            // and " 23:59:59" appended, so they must be bare day strings; a value already holding
            // a time no longer forms a valid date-time. A product paired several times at the
            // station repeats its plan once per pairing row.
            DataTable dt = new DataTable();
            try
            {
                string strSql = "\r\n" +
                                    "                                    select * from \r\n" +
                                    "                                    (\r\n" +
                                    "                                    select a.IsFinish, a.OrderNo, a.PartNo,b.ProductName,a.OrderCount,a.CompleteCount,a.BadCount,a.CreateTime,a.ID\r\n" +
                                    "                                    from tb_Plan_Punch a\r\n" +
                                    "                                    left join tb_Product b\r\n" +
                                    "                                    on a.PartNo = b.PartNo\r\n" +
                                    "                                    left join tb_PunchAndStation c\r\n" +
                                    "                                    on b.ProductID = c.ProductID1\r\n" +
                                    "                                    left join tb_Station d\r\n" +
                                    "                                    on c.StationID = d.StationID\r\n" +
                                    "                                    where a.CreateTime >= @StartTime and a.CreateTime <= @EndTime\r\n" +
                                    "                                    and c.stationID = ( select StationID from tb_Station where StationNo = @StationNo )\r\n" +
                                    "                                    and IsFinish <> 3\r\n" +
                                    "                                    ) bb\r\n" +
                                    "                                    order by CreateTime \r\n" +
                                    "                            ";
                dt = DBUtility.SqlHelper.GetDataDateTable(DBUtility.SqlHelper.SqlConnString, CommandType.Text, strSql,
                    Param("@StartTime", starttime + " 00:00:00"), Param("@EndTime", endtime + " 23:59:59"), Param("@StationNo", stationNo));

                return dt;
            }
            catch (Exception ex)
            {
                LogHelper.WriteErrLogBase(ex.ToString(), System.Reflection.MethodInfo.GetCurrentMethod().Name);

                return dt;
            }
        }

        /// <summary>
        /// 查找工序名
        /// </summary>
        /// <param name="stationNo"></param>
        /// <returns></returns>
        public static string GetStation(string stationNo)
        {
            // Returns the station's Des text, or "" when the station number is unknown or the
            // query fails.
            string res = "";
            try
            {
                string strSql = " select [des] from tb_Station where StationNo = @StationNo ";

                object obj = DBUtility.SqlHelper.ExecuteScalar(DBUtility.SqlHelper.SqlConnString, CommandType.Text, strSql, Param("@StationNo", stationNo));
                if (obj != null)
                {
                    res = obj.ToString();
                }

                return res;
            }
            catch (Exception ex)
            {
                LogHelper.WriteErrLogBase(ex.ToString(), System.Reflection.MethodInfo.GetCurrentMethod().Name);

                return res;
            }
        }

        public static string GetStationId(string stationNo)
        {
            // Returns the StationID for a StationNo as text, or "" when unknown. The record, print
            // and plan methods that take a stationId expect this ID, not the number.
            string res = "";
            try
            {
                string strSql = " select StationID from tb_Station where StationNo = @StationNo ";

                object obj = DBUtility.SqlHelper.ExecuteScalar(DBUtility.SqlHelper.SqlConnString, CommandType.Text, strSql, Param("@StationNo", stationNo));
                if (obj != null)
                {
                    res = obj.ToString();
                }

                return res;
            }
            catch (Exception ex)
            {
                LogHelper.WriteErrLogBase(ex.ToString(), System.Reflection.MethodInfo.GetCurrentMethod().Name);

                return res;
            }
        }

        /// <summary>
        /// 存转产料号
        /// </summary>
        /// <param name="barcode"></param>
        /// <param name="partNo"></param>
        /// <returns></returns>
        public static int SaveZcCode(string barcode, string partNo)
        {
            // Stores the given part number as ZcCode on every tb_StockIn row for the barcode,
            // after translating dotted codes through UniteBarCodeToOne. The return is the updated
            // row count, where 0 means no stock row holds the translated code. Once set, HaveScan
            // and HaveScan_1 treat most codes starting with "22" as scanned, and StockZcCode reads
            // the value back.
            int count = 0;
            try
            {
                barcode = UniteBarCodeToOne(barcode);
                string strSql = " update tb_StockIn set ZcCode = @ZcCode where barcode = @Barcode ";

                count = DBUtility.SqlHelper.ExecuteNonQuery(DBUtility.SqlHelper.SqlConnString, CommandType.Text, strSql, Param("@ZcCode", partNo), Param("@Barcode", barcode));

                return count;
            }
            catch (Exception ex)
            {
                LogHelper.WriteErrLogBase(ex.ToString(), System.Reflection.MethodInfo.GetCurrentMethod().Name);
                return count;
            }
        }

        /// <summary>
        /// 是否存在配置其他件
        /// </summary>
        /// <param name="stationNo"></param>
        /// <param name="productID1"></param>
        /// <returns></returns>
        public static OtherPart HaveOtherPart(string stationNo, string productID1)
        {
            // Reads the extra part IDs configured for a product at a station from the newest
            // matching tb_PunchAndStation row. The station number is turned into its ID by a
            // subquery. Columns ProductID9, 10 and 11 land in productID6, 7 and 8, so the property
            // numbers do not match the column numbers. Only productID3 to 5 are preset to ""; when
            // no row matches, productID6 to 8 stay null.
            OtherPart otherPart = new OtherPart();
            otherPart.productID3 = "";
            otherPart.productID4 = "";
            otherPart.productID5 = "";
            try
            {
                string strSql = "\r\n" +
                                "                                select top 1 [ProductID3]\r\n" +
                                "\t\t                                ,[ProductID4]\r\n" +
                                "\t\t                                ,[ProductID5]\r\n" +
                                "                                        ,[ProductID9]\r\n" +
                                "\t\t                                ,[ProductID10]\r\n" +
                                "\t\t                                ,[ProductID11]\r\n" +
                                "                                from tb_PunchAndStation\r\n" +
                                "                                where StationID = ( select StationID from tb_Station where StationNo = @StationNo )\r\n" +
                                "                                and ProductID1 = @ProductID1\r\n" +
                                "                                order by CreateTine desc\r\n" +
                                "                            ";
                DataTable dt = ProScreenFunc.GetResDataTable(strSql, Param("@StationNo", stationNo), Param("@ProductID1", productID1));
                if (dt != null && dt.Rows.Count > 0)
                {
                    otherPart.productID3 = dt.Rows[0]["ProductID3"].ToString();
                    otherPart.productID4 = dt.Rows[0]["ProductID4"].ToString();
                    otherPart.productID5 = dt.Rows[0]["ProductID5"].ToString();
                    otherPart.productID6 = dt.Rows[0]["ProductID9"].ToString();
                    otherPart.productID7 = dt.Rows[0]["ProductID10"].ToString();
                    otherPart.productID8 = dt.Rows[0]["ProductID11"].ToString();
                }
                return otherPart;
            }
            catch (Exception ex)
            {
                LogHelper.WriteErrLogBase(ex.ToString(), System.Reflection.MethodInfo.GetCurrentMethod().Name);

                return otherPart;
            }
        }

        /// <summary>
        /// 是否已被扫描
        /// </summary>
        /// <param name="barcode"></param>
        /// <returns></returns>
        public static bool HaveScan(string barcode)
        {
            // Decides whether a barcode was already used, choosing the table by prefix. Codes not
            // starting with "22" are looked up in tb_Punch_Code_Record. A code shorter than two
            // characters, or a "22" code shorter than ten, makes Substring throw, and the catch
            // answers false, as it does for null.
            bool flag = false;
            try
            {
                string strSql = "";
                if (barcode.Substring(0, 2) != "22")
                {
                    strSql = "\r\n" +
                             "                                          select *\r\n" +
                             "                                          from tb_Punch_Code_Record \r\n" +
                             "                                          where barcode = @Barcode\r\n" +
                             "                                ";
                }
                else
                {
                    // Only the first ten characters are compared. A "22" code with either of these
                    // two heads is checked against the record table like a non-"22" code; other
                    // "22" codes count as scanned once tb_StockIn holds a ZcCode for them.
                    if (barcode.Substring(0, 10) == "2200000057" || barcode.Substring(0, 10) == "2200000058")
                    {
                        strSql = "\r\n" +
                                       "                                          select *\r\n" +
                                       "                                          from tb_Punch_Code_Record \r\n" +
                                       "                                          where barcode = @Barcode\r\n" +
                                       "                                ";
                    }
                    else
                    {
                        strSql = " select * from tb_StockIn where barcode = @Barcode and ZcCode is not null";
                    }
                }

                DataTable dt = ProScreenFunc.GetResDataTable(strSql, Param("@Barcode", barcode));
                if (dt != null && dt.Rows.Count > 0)
                {
                    flag = true;
                }

                return flag;
            }
            catch (Exception ex)
            {
                LogHelper.WriteErrLogBase(ex.ToString(), System.Reflection.MethodInfo.GetCurrentMethod().Name);

                return flag;
            }
        }

        /// <summary>
        /// 是否超标重工重测了
        /// </summary>
        /// <param name="barcode"></param>
        /// <returns></returns>
        public static bool IsBad(string barcode)
        {
            // Looks only at the newest tb_Punch_Code_Record2 row for the barcode, by createtime,
            // and returns true when its isOK reads "0". An older failing row followed by a passing
            // one gives false, and a barcode with no rows gives false. SaveRecord2 writes these
            // rows.
            bool flag = false;
            try
            {
                string strSql = "";

                strSql = "\r\n" +
                         "                                          select top 1 *\r\n" +
                         "                                          from tb_Punch_Code_Record2 \r\n" +
                         "                                          where barcode = @Barcode  order by createtime DESC\r\n" +
                         "                                ";

                DataTable dt = ProScreenFunc.GetResDataTable(strSql, Param("@Barcode", barcode));
                if (dt != null && dt.Rows.Count > 0)
                {
                    if (dt.Rows[0]["isOK"].ToString() == "0")
                    {
                        flag = true;
                    }
                    else
                    {
                        flag = false;
                    }
                }

                return flag;
            }
            catch (Exception ex)
            {
                LogHelper.WriteErrLogBase(ex.ToString(), System.Reflection.MethodInfo.GetCurrentMethod().Name);

                return flag;
            }
        }

        /// <summary>
        /// 取得料号
        /// </summary>
        /// <param name="stockNo"></param>
        /// <returns></returns>
        public static string GetPartNoByStockNo(string stockNo)
        {
            // Returns the partNo of a product with this StockNo. When several products share it,
            // the scalar is the first row the server returns.
            string str = "";
            try
            {
                string strSql = " select partNo from tb_Product where StockNo = @StockNo ";
                object obj = DBUtility.SqlHelper.ExecuteScalar(DBUtility.SqlHelper.SqlConnString, CommandType.Text, strSql, Param("@StockNo", stockNo));
                if (obj != null)
                {
                    str = obj.ToString();
                }

                return str;
            }
            catch (Exception ex)
            {
                LogHelper.WriteErrLogBase(ex.ToString(), System.Reflection.MethodInfo.GetCurrentMethod().Name);

                return str;
            }
        }

        public static string GetPlanIDByBarcode(string barcode)
        {
            // Returns the PlanID of the newest record for the barcode, or "" when the barcode has
            // never been recorded.
            string str = "";
            try
            {
                string strSql = "\r\n" +
                                "                                select top 1 PlanID from tb_Punch_Code_Record where barcode = @Barcode order by CreateTime desc\r\n" +
                                "                            ";
                object obj = DBUtility.SqlHelper.ExecuteScalar(DBUtility.SqlHelper.SqlConnString, CommandType.Text, strSql, Param("@Barcode", barcode));
                if (obj != null)
                {
                    str = obj.ToString();
                }

                return str;
            }
            catch (Exception ex)
            {
                LogHelper.WriteErrLogBase(ex.ToString(), System.Reflection.MethodInfo.GetCurrentMethod().Name);

                return str;
            }
        }

        public static DataTable GetProScreenByPlanID(string planID)
        {
            // Loads one plan by ID in GetProScreen's column layout, without IsHigh and without a
            // station filter. When the product is paired at several stations, top 1 without ORDER
            // BY leaves the choice of row to the server.
            DataTable dt = new DataTable();
            try
            {
                string strSql = "\r\n" +
                                "                                select top 1 a.ID, d.[Des], a.OrderNo, a.PartNo,b.ProductName,a.OrderCount,a.CompleteCount,a.BadCount, c.ProductID1, c.ProductID2\r\n" +
                                "                                    from tb_Plan_Punch a\r\n" +
                                "                                    left join tb_Product b\r\n" +
                                "                                    on a.PartNo = b.PartNo\r\n" +
                                "                                    left join tb_PunchAndStation c\r\n" +
                                "                                    on b.ProductID = c.ProductID1\r\n" +
                                "                                    left join tb_Station d\r\n" +
                                "                                    on c.StationID = d.StationID\r\n" +
                                "                                    where a.ID = @ID\r\n" +
                                "                            ";
                dt = GetResDataTable(strSql, Param("@ID", planID));

                return dt;
            }
            catch (Exception ex)
            {
                LogHelper.WriteErrLogBase(ex.ToString(), System.Reflection.MethodInfo.GetCurrentMethod().Name);

                return dt;
            }
        }

        public static int SaveRecord2(string barcode, string isOK, string planID)
        {
            // Appends an isOK row for the barcode. Rows are only ever added here, so the newest by
            // createtime is the current state that IsBad, GetBl and GetHG_New read. isOK is stored
            // as given, and those readers compare it with '0' and '1'.
            int res = 0;
            try
            {
                string strSql = "\r\n" +
                              "                                INSERT INTO tb_Punch_Code_Record2\r\n" +
                              "                                               ([ID]\r\n" +
                              "                                               ,[barcode]\r\n" +
                              "                                               ,[isOK]\r\n" +
                              "                                               ,[planID]\r\n" +
                              "                                               ,[createtime])\r\n" +
                              "                                         VALUES\r\n" +
                              "                                               ((select newid())\r\n" +
                              "                                               ,@Barcode\r\n" +
                              "                                               ,@IsOK\r\n" +
                              "                                               ,@PlanID\r\n" +
                              "                                               ,(select getdate()))\r\n" +
                              "                            ";
                res = DBUtility.SqlHelper.ExecuteNonQuery(DBUtility.SqlHelper.SqlConnString, CommandType.Text, strSql,
                    Param("@Barcode", barcode), Param("@IsOK", isOK), Param("@PlanID", planID));

                return res;
            }
            catch (Exception ex)
            {
                LogHelper.WriteErrLogBase(ex.ToString(), System.Reflection.MethodInfo.GetCurrentMethod().Name);
                return res;
            }
        }

        /// <summary>
        /// 取得特殊处理的卡片号 开头是这里档的7位卡件号
        /// </summary>
        /// <returns></returns>
        public static string[] GetSpecialStockNo()
        {
            // Loads every SpecialStockNo into an array in the order the server returns. When the
            // table is empty or the query fails, the result is a one-element array holding "", not
            // an empty array, so a caller always gets at least one entry. The parameterless
            // GetResDataTable rethrows, and the catch here logs it.
            string[] strArr = new string[] { "" };
            try
            {
                string strSql = " select SpecialStockNo from tb_SpcialStockNo ";
                DataTable dt = ProScreenFunc.GetResDataTable(strSql);
                if (dt != null && dt.Rows.Count > 0)
                {
                    strArr = new string[dt.Rows.Count];
                    for (int i = 0; i < dt.Rows.Count; i++)
                    {
                        // Each value is trimmed, so trailing spaces from a fixed-width column do
                        // not reach the caller's comparisons.
                        strArr[i] = dt.Rows[i][0].ToString().Trim();
                    }
                }
            }
            catch (Exception ex)
            {
                LogHelper.WriteErrLogBase(ex.ToString(), System.Reflection.MethodInfo.GetCurrentMethod().Name);
            }
            return strArr;
        }

        /// <summary>
        /// 取得特殊处理的卡片号用厂内码检查重工 厂内卡件
        /// </summary>
        /// <returns></returns>
        public static string[] GetSpcialNotFacStockNo()
        {
            // Same shape as GetSpecialStockNo over tb_SpcialNotFacStockNo, with the same single
            // empty entry as the default.
            string[] strArr = new string[] { "" };
            try
            {
                string strSql = " select NotFacStockNo from tb_SpcialNotFacStockNo ";
                DataTable dt = ProScreenFunc.GetResDataTable(strSql);
                if (dt != null && dt.Rows.Count > 0)
                {
                    strArr = new string[dt.Rows.Count];
                    for (int i = 0; i < dt.Rows.Count; i++)
                    {
                        strArr[i] = dt.Rows[i][0].ToString().Trim();
                    }
                }
            }
            catch (Exception ex)
            {
                LogHelper.WriteErrLogBase(ex.ToString(), System.Reflection.MethodInfo.GetCurrentMethod().Name);
            }
            return strArr;
        }

        /// <summary>
        /// 取转产料号
        /// </summary>
        /// <param name="barcode"></param>
        /// <returns></returns>
        public static string GetZcPartNo(string barcode)
        {
            try
            {
                string strSql = " select * from tb_Punch_Code_Record where barcode = @Barcode ";
                DataTable dt = ProScreenFunc.GetResDataTable(strSql, Param("@Barcode", barcode));
                if (dt != null && dt.Rows.Count > 0)
                {
                    return "";
                }
            }
            catch (Exception ex)
            {
                LogHelper.WriteErrLogBase(ex.ToString(), System.Reflection.MethodInfo.GetCurrentMethod().Name);
            }
            return "";
        }

        /// <summary>
        /// 是否为曜岩黑
        /// </summary>
        /// <param name="barcode"></param>
        /// <returns></returns>
        public static bool IsYaoYanBlack(string barcode)
        {
            // True when any inspection result for the barcode has productInfo starting with the
            // literal prefix in the LIKE pattern. The table name carries its database, so this
            // reads WELVENEX's tb_InspectResult whichever database the connection string opens.
            bool flag = false;
            try
            {
                string strSql = " \r\n" +
                                "                              SELECT *\r\n" +
                                "                              FROM [WELVENEX].[dbo].[tb_InspectResult]\r\n" +
                                "                              where barcode = @Barcode\r\n" +
                                "                              and productInfo like '曜岩黑%' \r\n" +
                                "                            ";
                DataTable dt = ProScreenFunc.GetResDataTable(strSql, Param("@Barcode", barcode));
                if (dt != null && dt.Rows.Count > 0)
                {
                    flag = true;
                }
            }
            catch (Exception ex)
            {
                LogHelper.WriteErrLogBase(ex.ToString(), System.Reflection.MethodInfo.GetCurrentMethod().Name);
            }
            return flag;
        }

        public static bool IsFBC(string code, string text)
        {
            // Pure string test with no database: true when one of four code/text pairs both occur,
            // each as a substring anywhere. Example: a code such as "X157Y" contains "57", so with
            // a text containing "0540-9197" it matches the first pair. A null code or text throws
            // inside the try and gives false.
            bool flag = false;
            try
            {
                if ((code.Contains("57") && text.Contains("0540-9197")) ||
                     (code.Contains("58") && text.Contains("0640-9197")) ||
                     (code.Contains("1230003138") && text.Contains("A2476904100")) ||
                     (code.Contains("1230003139") && text.Contains("A2476904200")))
                {
                    flag = true;
                }
            }
            catch (Exception ex)
            {
                LogHelper.WriteErrLogBase(ex.ToString(), System.Reflection.MethodInfo.GetCurrentMethod().Name);
            }
            return flag;
        }

        /// <summary>
        /// 是否已经过视检
        /// </summary>
        /// <param name="barcode"></param>
        /// <returns></returns>
        public static bool HaveInspect(string barcode)
        {
            // True when tb_InspectResult has any row for the exact barcode. The barcode is not
            // translated first, so a dotted code is checked as given.
            bool flag = false;
            try
            {
                string strSql = " select * from tb_InspectResult where barcode = @Barcode ";
                DataTable dt = ProScreenFunc.GetResDataTable(strSql, Param("@Barcode", barcode));
                if (dt != null && dt.Rows.Count > 0)
                {
                    flag = true;
                }
            }
            catch (Exception ex)
            {
                LogHelper.WriteErrLogBase(ex.ToString(), System.Reflection.MethodInfo.GetCurrentMethod().Name);
            }
            return flag;
        }

        public static string GetCompleteCount(string ID)
        {
            // Reads CompleteCount as text with NOLOCK, so a screen refresh does not wait on the
            // update methods. The default "0" covers an unknown ID and errors.
            string count = "0";
            try
            {
                string strSql = "\r\n" +
                                    "                                    select CompleteCount\r\n" +
                                    "                                    from tb_Plan_Punch WITH(NOLOCK)\r\n" +
                                    "                                    where ID = @ID\r\n" +
                                    "                            ";

                object obj = DBUtility.SqlHelper.ExecuteScalar(DBUtility.SqlHelper.SqlConnString, CommandType.Text, strSql, Param("@ID", ID));
                if (obj != null)
                {
                    count = obj.ToString();
                }
            }
            catch (Exception ex)
            {
                LogHelper.WriteErrLogBase(ex.ToString(), System.Reflection.MethodInfo.GetCurrentMethod().Name);
            }
            return count;
        }

        public static bool CanScan(string injectionPlanID)
        {
            // Answers whether another piece may be scanned against the plan; it is false only once
            // CompleteCount >= OrderCount. Example: 49 of 50 gives true, and 50 of 50 gives false.
            // It starts as true, so an unknown plan ID or a failing query still allows scanning.
            bool flag = true;
            try
            {
                string strSql = "  select CompleteCount,OrderCount from tb_Plan_Punch WITH (NOLOCK) where ID = @ID ";
                DataTable dt = DBUtility.SqlHelper.GetDataDateTable(DBUtility.SqlHelper.SqlConnString, CommandType.Text, strSql, Param("@ID", injectionPlanID));
                if (dt != null && dt.Rows.Count > 0)
                {
                    int completecount = NumericParse.StringToInt(dt.Rows[0]["CompleteCount"].ToString());
                    int orderCount = NumericParse.StringToInt(dt.Rows[0]["OrderCount"].ToString());
                    if (completecount >= orderCount)
                    {
                        flag = false;
                    }
                }
            }
            catch (Exception ex)
            {
                LogHelper.WriteErrLogBase(ex.ToString(), System.Reflection.MethodInfo.GetCurrentMethod().Name);
            }
            return flag;
        }

        public static bool HaveNotPrint(string stationId)
        {
            // True when any record at the station is pending: ToVisual is 1 or NULL (isnull maps
            // NULL to 1), or PrintTime is unset. A record leaves this set only with ToVisual 0 and
            // a PrintTime. UpdatePrintTime and UpdateZcCodeTime set the time, while VisualRetest
            // puts a record back by setting ToVisual to 1 and clearing PrintTime.
            bool flag = false;
            try
            {
                string strSql = " SELECT  ID from dbo.tb_Punch_Code_Record \r\n" +
                                "                                where dbo.tb_Punch_Code_Record.StationId=@StationId \r\n" +
                                "                                and (isnull(ToVisual,1) =1 OR  ISNULL(PrintTime,'') =''" + ")";
                DataTable dt = DBUtility.SqlHelper.GetDataDateTable(DBUtility.SqlHelper.SqlConnString, CommandType.Text, strSql, Param("@StationId", stationId));
                if (dt != null && dt.Rows.Count > 0)
                {
                    flag = true;
                }
            }
            catch (Exception ex)
            {
                LogHelper.WriteErrLogBase(ex.ToString(), System.Reflection.MethodInfo.GetCurrentMethod().Name);
            }
            return flag;
        }

        public static DataTable NotPrintBarCode(string stationId)
        {
            // Returns the newest pending barcode under the same test as HaveNotPrint. It has no
            // try block, so a database error reaches the caller instead of being logged.
            string strSql = " SELECT top 1 barcode from dbo.tb_Punch_Code_Record \r\n" +
                                "                                where dbo.tb_Punch_Code_Record.StationId=@StationId \r\n" +
                                "                                and (isnull(ToVisual,1) =1 OR  ISNULL(PrintTime,'') =''" + ")\r\n" +
                                "                                ORDER BY CreateTime DESC  ";
            return DBUtility.SqlHelper.GetDataDateTable(DBUtility.SqlHelper.SqlConnString, CommandType.Text, strSql, Param("@StationId", stationId));
        }

        public static DataTable GetGh(string barcode)
        {
            // Returns every column of the newest record for the barcode, or an empty table. On
            // error the fresh empty table created here is returned.
            DataTable dt = new DataTable();
            try
            {
                string strSql = "\r\n" +
                                "                                select top 1 * from tb_Punch_Code_Record WITH (NOLOCK) where barcode = @Barcode order by CreateTime desc\r\n" +
                                "                            ";
                dt = DBUtility.SqlHelper.GetDataDateTable(DBUtility.SqlHelper.SqlConnString, CommandType.Text, strSql, Param("@Barcode", barcode));
            }
            catch (Exception ex)
            {
                LogHelper.WriteErrLogBase(ex.ToString(), System.Reflection.MethodInfo.GetCurrentMethod().Name);
            }
            return dt;
        }

        public static DataTable GetBl(string barcode)
        {
            // Returns the newest tb_Punch_Code_Record2 row whose isOK is '0', even when a later
            // row passed. IsBad, by contrast, looks only at the newest row.
            DataTable dt = new DataTable();
            try
            {
                string strSql = "\r\n" +
                                "                                      select top 1 *\r\n" +
                                "                                      from tb_Punch_Code_Record2 WITH (NOLOCK)\r\n" +
                                "                                      where barcode = @Barcode\r\n" +
                                "                                      and isOK = '0'\r\n" +
                                "                                      order by createtime desc\r\n" +
                                "                            ";
                dt = DBUtility.SqlHelper.GetDataDateTable(DBUtility.SqlHelper.SqlConnString, CommandType.Text, strSql, Param("@Barcode", barcode));
            }
            catch (Exception ex)
            {
                LogHelper.WriteErrLogBase(ex.ToString(), System.Reflection.MethodInfo.GetCurrentMethod().Name);
            }
            return dt;
        }

        public static DataTable GetHG_New(string barcode)
        {
            // Mirror of GetBl for isOK '1': the newest passing row, regardless of any later
            // failing rows.
            DataTable dt = new DataTable();
            try
            {
                string strSql = "\r\n" +
                                "                                      select top 1 *\r\n" +
                                "                                      from tb_Punch_Code_Record2 WITH (NOLOCK)\r\n" +
                                "                                      where barcode = @Barcode\r\n" +
                                "                                      and isOK = '1'\r\n" +
                                "                                      order by createtime desc\r\n" +
                                "                            ";
                dt = DBUtility.SqlHelper.GetDataDateTable(DBUtility.SqlHelper.SqlConnString, CommandType.Text, strSql, Param("@Barcode", barcode));
            }
            catch (Exception ex)
            {
                LogHelper.WriteErrLogBase(ex.ToString(), System.Reflection.MethodInfo.GetCurrentMethod().Name);
            }
            return dt;
        }

        public static ZcPrintLabel GetZcPrintLabel(string zcID)
        {
            // Fills the label's part number and name from the product with this ProductID.
            // zcSerialNo is never set here, and when no product matches all three properties stay
            // null.
            ZcPrintLabel zcPrintLabel = new ZcPrintLabel();
            try
            {
                string strSql = "\r\n" +
                                "                                      select *\r\n" +
                                "                                      from tb_Product\r\n" +
                                "                                      where ProductID = @ProductID\r\n" +
                                "                            ";
                DataTable dt = DBUtility.SqlHelper.GetDataDateTable(DBUtility.SqlHelper.SqlConnString, CommandType.Text, strSql, Param("@ProductID", zcID));
                if (dt != null && dt.Rows.Count > 0)
                {
                    zcPrintLabel.zcPartNo = dt.Rows[0]["PartNo"].ToString();
                    zcPrintLabel.zcName = dt.Rows[0]["ProductName"].ToString();
                }
            }
            catch (Exception ex)
            {
                LogHelper.WriteErrLogBase(ex.ToString(), System.Reflection.MethodInfo.GetCurrentMethod().Name);
            }
            return zcPrintLabel;
        }

        public static string GetPaintCode(string barcode)
        {
            // Finds the paint code for a barcode: the newest tb_StockIn paintCode when one exists,
            // otherwise one built from the newest inspection record. The default "0" is returned
            // when neither exists or anything throws.
            string paintCode = "0";
            try
            {
                string strSql = "\r\n" +
                                "                                    select top 1 paintCode from tb_StockIn where barcode = @Barcode order by createTime desc\r\n" +
                                "                            ";

                object obj = DBUtility.SqlHelper.ExecuteScalar(DBUtility.SqlHelper.SqlConnString, CommandType.Text, strSql, Param("@Barcode", barcode));
                if (obj != null)
                {
                    paintCode = obj.ToString();
                }
                else
                {
                    string strSql1 = "select top 1 productInfo from tb_InspectResult where barcode = @Barcode ORDER BY createTime DESC";
                    object obj1 = DBUtility.SqlHelper.ExecuteScalar(DBUtility.SqlHelper.SqlConnString, CommandType.Text, strSql1, Param("@Barcode", barcode));
                    if (obj1 != null)
                    {
                        string productInfo = obj1.ToString();
                        if (!string.IsNullOrEmpty(productInfo))
                        {
                            // The built code joins the part number from GetCode with the third
                            // full-width-comma field of productInfo. Example: barcode "P100.B7"
                            // with productInfo "a，b，RED" gives "P100-RED". A barcode without a dot
                            // leaves partNo empty and gives "-RED". With fewer than three fields,
                            // res[2] throws and the catch returns "0".
                            string[] res = productInfo.Split('，');
                            string color = res[2];
                            string stockNo = "";
                            string batch = "";
                            string partNo = "";
                            GetCode(barcode, out stockNo, out batch, out partNo);
                            paintCode = partNo + "-" + color;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                LogHelper.WriteErrLogBase(ex.ToString(), System.Reflection.MethodInfo.GetCurrentMethod().Name);
            }
            return paintCode;
        }

        public static DateTime GetPlanTime(string planID)
        {
            // Returns the plan's CreateTime. It returns default(DateTime), which equals
            // DateTime.MinValue, when the ID is unknown or the conversion fails.
            DateTime time = new DateTime();
            try
            {
                string strSql = "\r\n" +
                                    "                                    select CreateTime  from tb_Plan_Punch where ID = @ID\r\n" +
                                    "                            ";
                object obj = DBUtility.SqlHelper.ExecuteScalar(DBUtility.SqlHelper.SqlConnString, CommandType.Text, strSql, Param("@ID", planID));
                if (obj != null)
                {
                    time = Convert.ToDateTime(obj);
                }
            }
            catch (Exception ex)
            {
                LogHelper.WriteErrLogBase(ex.ToString(), System.Reflection.MethodInfo.GetCurrentMethod().Name);
            }
            return time;
        }

        #region 3#

        public static DataTable HavePrint(string stationId)
        {
            // Finds the newest record at the station that is ready to print, meaning ToVisual 0
            // and no PrintTime. It returns the ID, serial and the ZcID product's part number and
            // name. result stays null when the query throws, so callers need to check for null as
            // well as for zero rows. UpdatePrintTime or UpdateZcCodeTime on that ID removes it
            // from this query.
            DataTable result = null;
            try
            {
                string strSql = @"SELECT TOP (1) r.ID, r.barcode, r.BcpID, r.ZcID, r.PlanID, r.SerialNo, r.ToVisual, 
                                 dbo.tb_Product.PartNo, dbo.tb_Product.ProductName
                                FROM  dbo.tb_Punch_Code_Record AS r LEFT OUTER JOIN
                                dbo.tb_Product ON r.ZcID = dbo.tb_Product.ProductID 
                            WHERE (r.ToVisual=0 and isNull(r.PrintTime,'')='')
                            AND r.StationId=@StationId order by r.CreateTime desc";
                result = DBUtility.SqlHelper.GetDataDateTable(DBUtility.SqlHelper.SqlConnString, CommandType.Text, strSql, Param("@StationId", stationId));
            }
            catch (Exception ex)
            {
                LogHelper.WriteErrLogBase(ex.ToString(), System.Reflection.MethodInfo.GetCurrentMethod().Name);
            }
            return result;
        }

        public static int UpdatePrintTime(string ID)
        {
            // Stamps PrintTime with the server's time on one record by ID. After this the record
            // no longer satisfies HavePrint or the PrintTime part of HaveNotPrint. Returns the
            // updated row count, 0 on error.
            int count = 0;
            try
            {
                string sqlSql = @"
                                update tb_Punch_Code_Record
                                               set PrintTime=(select getdate())
                                         where ID=@ID
                            ";
                count = DBUtility.SqlHelper.ExecuteNonQuery(DBUtility.SqlHelper.SqlConnString, CommandType.Text, sqlSql, Param("@ID", ID));
            }
            catch (Exception ex)
            {
                LogHelper.WriteErrLogBase(ex.ToString(), System.Reflection.MethodInfo.GetCurrentMethod().Name);
            }
            return count;
        }

        /// <summary>
        /// Stamps the record's print time and the serial printed on its label.
        /// </summary>
        public static int UpdateZcCodeTime(string ID, string serialNo)
        {
            // Both columns are written in one update, so the time and the serial are stored
            // together or not at all. Returns 0 for an unknown ID or on error.
            int count = 0;
            try
            {
                string sqlSql = @"
                                update tb_Punch_Code_Record
                                               set PrintTime=(select getdate()),SerialNo=@SerialNo
                                         where ID=@ID
                            ";
                count = DBUtility.SqlHelper.ExecuteNonQuery(DBUtility.SqlHelper.SqlConnString, CommandType.Text, sqlSql, Param("@SerialNo", serialNo), Param("@ID", ID));
            }
            catch (Exception ex)
            {
                LogHelper.WriteErrLogBase(ex.ToString(), System.Reflection.MethodInfo.GetCurrentMethod().Name);
            }
            return count;
        }

        /// <summary>
        /// Keeps the label's serial on the station's record for the barcode and plan, then counts
        /// the plan as AddCompleteCountAndFinish does.
        /// </summary>
        public static int SaveZcData_New(string barcode, string zcPartNo, string serialNo, string PlanID, string stationID)
        {
            // The serial is written to every record matching barcode, plan and station, and the
            // returned count covers only that update. The plan is counted even when no record
            // matched, because AddCompleteCountAndFinish runs regardless of res; it is skipped
            // only when the update throws.
            int res = 0;
            try
            {
                string sqlSql = @"
                                update tb_Punch_Code_Record
                                               set SerialNo=@SerialNo
                                         where barcode=@Barcode and PlanID=@PlanID and StationId=@StationId
                            ";
                res = DBUtility.SqlHelper.ExecuteNonQuery(DBUtility.SqlHelper.SqlConnString, CommandType.Text, sqlSql,
                    Param("@SerialNo", serialNo), Param("@Barcode", barcode), Param("@PlanID", PlanID), Param("@StationId", stationID));
                AddCompleteCountAndFinish(PlanID);
            }
            catch (Exception ex)
            {
                LogHelper.WriteErrLogBase(ex.ToString(), System.Reflection.MethodInfo.GetCurrentMethod().Name);
            }
            return res;
        }

        public static string SerialNo(string partNo,string batch)
        {
            // Returns the newest SerialNo, by CreateTime, that begins with partNo + "." + batch,
            // or "" when none exists. Example: partNo "P100" and batch "B7" search LIKE
            // 'P100.B7%', which matches "P100.B7001". Unlike most lookups here, an error is logged
            // and then rethrown. Any '%' or '_' inside partNo or batch acts as a LIKE wildcard.
            string no = "";
            try
            {
                string prefix = partNo + "." + batch;
                string strSql = "select top 1 SerialNo from tb_Punch_Code_Record where SerialNo like @SerialNo order by CreateTime desc";
                object obj1 = DBUtility.SqlHelper.ExecuteScalar(DBUtility.SqlHelper.SqlConnString, CommandType.Text, strSql, Param("@SerialNo", prefix + "%"));
                if (obj1!=null)
                {
                    no = obj1.ToString();
                }
            }
            catch (Exception ex)
            {
                LogHelper.WriteErrLogBase(ex.ToString(), System.Reflection.MethodInfo.GetCurrentMethod().Name);
                throw ex;
            }
            return no;
        }

        public static bool IsPunch(string barCode,string stationNo)
        {
            // True when the barcode has a record whose ZcID is the ProductID1 of a pairing row at
            // the station with this number. The WHERE on tb_Station.StationNo discards rows the
            // outer joins leave unmatched, so only records with both a pairing and that station
            // count.
            bool flag=false;
            try
            {
                string sqlSql = "\r\n" +
                                "                                SELECT dbo.tb_Punch_Code_Record.ID\r\n" +
                                "                                FROM dbo.tb_Station RIGHT OUTER JOIN\r\n" +
                                "                                dbo.tb_PunchAndStation ON dbo.tb_Station.StationID = dbo.tb_PunchAndStation.StationID RIGHT OUTER JOIN\r\n" +
                                "                                dbo.tb_Punch_Code_Record ON dbo.tb_PunchAndStation.ProductID1 = dbo.tb_Punch_Code_Record.ZcID\r\n" +
                                "                                where dbo.tb_Punch_Code_Record.barcode=@BarCode and dbo.tb_Station.StationNo=@StationNo\r\n" +
                                "                                ";
                DataTable dataTable = DBUtility.SqlHelper.GetDataDateTable(DBUtility.SqlHelper.SqlConnString, CommandType.Text, sqlSql, Param("@BarCode", barCode), Param("@StationNo", stationNo));
                if (dataTable!=null && dataTable.Rows.Count>0)
                {
                    flag = true;
                }
            }
            catch (Exception ex)
            {
                LogHelper.WriteErrLogBase(ex.ToString(), System.Reflection.MethodInfo.GetCurrentMethod().Name);
            }
            return flag;
        }

        public static string GetPartNoByID(string id)
        {
            // Returns the PartNo for a ProductID as text, or "" when there is none.
            string partNo = "";
            try
            {
                string sqlSql = @"select PartNo from tb_Product where ProductID =@ProductID";
                object obj1 = DBUtility.SqlHelper.ExecuteScalar(DBUtility.SqlHelper.SqlConnString, CommandType.Text, sqlSql, Param("@ProductID", id));
                if (obj1 != null)
                {
                    partNo = obj1.ToString();
                }
            }
            catch (Exception ex)
            {
                LogHelper.WriteErrLogBase(ex.ToString(), System.Reflection.MethodInfo.GetCurrentMethod().Name);
            }
            return partNo;
        }

        public static string GetPartNameByStock(string stockNo)
        {
            // Returns the ProductName for a StockNo, or "". When several products share the
            // StockNo, the first row the server returns is used.
            string partName = "";
            try
            {
                string strSql = @"select ProductName from tb_Product where StockNo =@StockNo";
                object obj1 = DBUtility.SqlHelper.ExecuteScalar(DBUtility.SqlHelper.SqlConnString, CommandType.Text, strSql, Param("@StockNo", stockNo));
                if (obj1 != null)
                {
                    partName = obj1.ToString();
                }
            }
            catch (Exception ex)
            {
                LogHelper.WriteErrLogBase(ex.ToString(), System.Reflection.MethodInfo.GetCurrentMethod().Name);
            }
            return partName;
        }

        public static bool IsPack(string barCode)
        {
            // True once the barcode has any tb_Box_Record row, which AddPackInfo writes. It reads
            // with NOLOCK.
            bool flag = false;
            try
            {
                string sqlSql = "select ID from tb_Box_Record with (nolock) where BarCode=@BarCode ";
                DataTable dataTable = DBUtility.SqlHelper.GetDataDateTable(DBUtility.SqlHelper.SqlConnString, CommandType.Text, sqlSql, Param("@BarCode", barCode));
                if (dataTable!=null && dataTable.Rows.Count>0)
                {
                    flag = true;
                }
            }
            catch (Exception ex)
            {
                LogHelper.WriteErrLogBase(ex.ToString(), System.Reflection.MethodInfo.GetCurrentMethod().Name);
            }
            return flag;
        }

        public static DataTable ZCInfo(string barCode)
        {
            // Returns one row per record of the barcode, with the product's pack quantity, name
            // and part number. PackCount is 0 when PackQty is NULL or no product matches ZcID. The
            // result is null on error.
            DataTable dt = null;
            try
            {
                string sqlSql = @"SELECT isnull(dbo.tb_Product.PackQty,0) as PackCount, dbo.tb_Product.ProductName, dbo.tb_Product.PartNo
                            FROM dbo.tb_Punch_Code_Record with (nolock) LEFT OUTER JOIN
                            dbo.tb_Product ON dbo.tb_Punch_Code_Record.ZcID = dbo.tb_Product.ProductID
                            where dbo.tb_Punch_Code_Record.barcode=@BarCode";
                dt = DBUtility.SqlHelper.GetDataDateTable(DBUtility.SqlHelper.SqlConnString, CommandType.Text, sqlSql, Param("@BarCode", barCode));
            }
            catch (Exception ex)
            {
                LogHelper.WriteErrLogBase(ex.ToString(), System.Reflection.MethodInfo.GetCurrentMethod().Name);
            }
            return dt;
        }

        public static string  boxNo(string barCode)
        {
            // Returns the newest tb_Box_WheelBrow box number for the part number of the product
            // recorded against the barcode. When the record exists but no box row matches, the
            // outer joins still return a row whose BoxNo is DBNull, and ToString turns that into
            // "".
            string no = "";
            try
            {
                string sqlSql = @"SELECT TOP 1 dbo.tb_Box_WheelBrow.BoxNo
                                FROM dbo.tb_Product LEFT OUTER JOIN
                                dbo.tb_Box_WheelBrow ON dbo.tb_Product.PartNo = dbo.tb_Box_WheelBrow.PartNo RIGHT OUTER JOIN
                                dbo.tb_Punch_Code_Record ON dbo.tb_Product.ProductID = dbo.tb_Punch_Code_Record.ZcID
                                where dbo.tb_Punch_Code_Record.barcode=@BarCode
                                order by dbo.tb_Box_WheelBrow.CreateTime desc";
                DataTable dataTable = DBUtility.SqlHelper.GetDataDateTable(DBUtility.SqlHelper.SqlConnString, CommandType.Text, sqlSql, Param("@BarCode", barCode));
                if (dataTable!=null && dataTable.Rows.Count>0)
                {
                    no = dataTable.Rows[0]["BoxNo"].ToString();
                }
            }
            catch (Exception ex)
            {
                LogHelper.WriteErrLogBase(ex.ToString(), System.Reflection.MethodInfo.GetCurrentMethod().Name);
            }
            return no;
        }

        public static int HavePackCount(string boxNo)
        {
            // Counts the barcodes packed into the box. COUNT always yields one row, so an unknown
            // box gives 0.
            int count = 0;
            try
            {
                string sqlSql = @"select count(ID) as aa from dbo.tb_Box_Record with (nolock) where BoxNo=@BoxNo";
                DataTable dataTable = DBUtility.SqlHelper.GetDataDateTable(DBUtility.SqlHelper.SqlConnString, CommandType.Text, sqlSql, Param("@BoxNo", boxNo));
                if (dataTable != null && dataTable.Rows.Count > 0)
                {
                    count = int.Parse(dataTable.Rows[0]["aa"].ToString());
                }
            }
            catch (Exception ex)
            {
                LogHelper.WriteErrLogBase(ex.ToString(), System.Reflection.MethodInfo.GetCurrentMethod().Name);
            }
            return count;
        }

        public static int AddBoxInfo(string boxNo,int flag,string partNo,string partName,string batch,string validity,string validityDate)
        {
            // Creates a box header row. flag goes into the SQL text as a number, and the other
            // values are parameters. IsExsit and boxNo later read these rows newest first.
            int count = 0;
            try
            {
                string strSql = @" insert into tb_Box_WheelBrow (BoxNo,Flag,PartNo,PartName,BatchNo,Validity,ValidityDate) values(@BoxNo," +
                                      flag.ToString() + @",@PartNo,@PartName,@BatchNo,@Validity,@ValidityDate)";
                count = DBUtility.SqlHelper.ExecuteNonQuery(DBUtility.SqlHelper.SqlConnString, CommandType.Text, strSql,
                    Param("@BoxNo", boxNo), Param("@PartNo", partNo), Param("@PartName", partName), Param("@BatchNo", batch),
                    Param("@Validity", validity), Param("@ValidityDate", validityDate));
            }
            catch (Exception ex)
            {
                LogHelper.WriteErrLogBase(ex.ToString(), System.Reflection.MethodInfo.GetCurrentMethod().Name);
            }
            return count;
        }

        public static int AddPackInfo(string barCode,string boxNo)
        {
            // Records one barcode in one box. Nothing here checks whether the barcode is already
            // packed; IsPack answers that.
            int count = 0;
            try
            {
                string strSql = "insert into tb_Box_Record (BarCode,BoxNo) values(@BarCode,@BoxNo)";
                count = DBUtility.SqlHelper.ExecuteNonQuery(DBUtility.SqlHelper.SqlConnString, CommandType.Text, strSql, Param("@BarCode", barCode), Param("@BoxNo", boxNo));
            }
            catch (Exception ex)
            {
                LogHelper.WriteErrLogBase(ex.ToString(), System.Reflection.MethodInfo.GetCurrentMethod().Name);
            }
            return count;
        }

        public static DataTable IsExsit(string boxNo)
        {
            // Returns the newest header row for the box number: an empty table when the box is
            // unknown, and null on error.
            DataTable dt = null;
            try
            {
                string strSql = "select top 1 * from tb_Box_WheelBrow with (nolock) where BoxNo=@BoxNo order by CreateTime desc";
                dt = DBUtility.SqlHelper.GetDataDateTable(DBUtility.SqlHelper.SqlConnString, CommandType.Text, strSql, Param("@BoxNo", boxNo));
            }
            catch (Exception ex)
            {
                LogHelper.WriteErrLogBase(ex.ToString(), System.Reflection.MethodInfo.GetCurrentMethod().Name);
            }
            return dt;
        }

        public static DataTable PackSum(string stationNo)
        {
            // Lists boxes that are not yet full for three stations. Each query counts
            // tb_Box_Record rows per box, matches the box to a product by the text before the
            // first '.' in BoxNo, keeps that station's part numbers, and keeps boxes below the
            // HAVING limit of 54 or, in the second half of each union, 16. Any other station
            // number leaves the command text empty.
            DataTable dt = null;
            try
            {
                string strSql = "";
                if (stationNo=="ZP79")
                {
                    // T-SQL SUBSTRING with start 0 yields one character fewer than the given
                    // length, so SUBSTRING(BoxNo, 0, CHARINDEX('.', BoxNo)) is exactly the text
                    // before the first dot. Example: in "A1.0001" the dot is at 3, and
                    // SUBSTRING(x, 0, 3) gives "A1". A box number without a dot gives '' and
                    // matches no product. The WHERE on p.PartNo then drops the unmatched rows the
                    // left join kept.
                    strSql = @"SELECT COUNT(r.ID) AS qty
                                                  ,r.BoxNo
                    	                          ,p.PartNo
                    	                          ,p.ProductName
                                              FROM tb_Box_Record r WITH (NOLOCK)
                                              LEFT  OUTER JOIN dbo.tb_Product p
                                              ON SUBSTRING(r.BoxNo,0,CHARINDEX('.',r.BoxNo))=p.PartNo
                                              where p.PartNo in ('A2548850000','A2548850200','A2548850400','A2548850600') 
                                              GROUP BY BoxNo,PartNo,ProductName
                                              HAVING  COUNT(r.ID)<54";
                }
                if (stationNo=="ZP63")
                {
                    // Two groups with different limits are combined with UNION, which also removes
                    // rows duplicated between them.
                    strSql = @"SELECT COUNT(r.ID) AS qty
                              ,r.BoxNo
	                          ,p.PartNo
	                          ,p.ProductName
                          FROM tb_Box_Record r WITH (NOLOCK)
                          LEFT  OUTER JOIN dbo.tb_Product p
                          ON SUBSTRING(r.BoxNo,0,CHARINDEX('.',r.BoxNo))=p.PartNo
                          where p.PartNo like 'A2548805702-%' OR p.PartNo like 'A2548805802-%' OR p.PartNo like 'A2548809402-%' OR p.PartNo like 'A2548809502-%'
                          GROUP BY BoxNo,PartNo,ProductName
                          HAVING  COUNT(r.ID)<54
						  UNION
						  SELECT COUNT(r.ID) AS qty
                              ,r.BoxNo
	                          ,p.PartNo
	                          ,p.ProductName
                          FROM tb_Box_Record r WITH (NOLOCK)
                          LEFT  OUTER JOIN dbo.tb_Product p
                          ON SUBSTRING(r.BoxNo,0,CHARINDEX('.',r.BoxNo))=p.PartNo
                          where p.PartNo IN( 'A2948806000' ,'A2948805900','A2948808202','A2948808102')
                          GROUP BY BoxNo,PartNo,ProductName
                          HAVING  COUNT(r.ID)<16";
                }
                // Uses a subset of the ZP63 part numbers, with the same two limits.
                if (stationNo=="ZP78")
                {
                    strSql = @"SELECT COUNT(r.ID) AS qty
                              ,r.BoxNo
	                          ,p.PartNo
	                          ,p.ProductName
                          FROM tb_Box_Record r WITH (NOLOCK)
                          LEFT  OUTER JOIN dbo.tb_Product p
                          ON SUBSTRING(r.BoxNo,0,CHARINDEX('.',r.BoxNo))=p.PartNo
                          where p.PartNo like 'A2548809402-%' OR p.PartNo like 'A2548809502-%'
                          GROUP BY BoxNo,PartNo,ProductName
                          HAVING  COUNT(r.ID)<54
						  UNION
						  SELECT COUNT(r.ID) AS qty
                              ,r.BoxNo
	                          ,p.PartNo
	                          ,p.ProductName
                          FROM tb_Box_Record r WITH (NOLOCK)
                          LEFT  OUTER JOIN dbo.tb_Product p
                          ON SUBSTRING(r.BoxNo,0,CHARINDEX('.',r.BoxNo))=p.PartNo
                          where p.PartNo IN( 'A2948808202' ,'A2948808102')
                          GROUP BY BoxNo,PartNo,ProductName
                          HAVING  COUNT(r.ID)<16";
                }
                dt = DBUtility.SqlHelper.GetDataDateTable(DBUtility.SqlHelper.SqlConnString, CommandType.Text, strSql);
            }
            catch (Exception ex)
            {
                LogHelper.WriteErrLogBase(ex.ToString(), System.Reflection.MethodInfo.GetCurrentMethod().Name);
            }
            return dt;
        }

        public static DataTable PackList(string boxNo)
        {
            // Returns all packing rows of a box, newest first, or null on error.
            DataTable dt = null;
            try
            {
                string strSql = "select * from tb_Box_Record with (nolock) where BoxNo=@BoxNo order by CreateTime desc";
                dt = DBUtility.SqlHelper.GetDataDateTable(DBUtility.SqlHelper.SqlConnString, CommandType.Text, strSql, Param("@BoxNo", boxNo));
            }
            catch (Exception ex)
            {
                LogHelper.WriteErrLogBase(ex.ToString(), System.Reflection.MethodInfo.GetCurrentMethod().Name);
            }
            return dt;
        }

        public static DataTable NotPackList(string stationNo)
        {
            // Lists barcodes recorded against products paired at the station that have no packing
            // row yet. A barcode with several records, or whose product is paired several times at
            // the station, appears once per joined row.
            DataTable dt = null;
            try
            {
                string strSql = @"SELECT dbo.tb_Punch_Code_Record.barcode
                                FROM dbo.tb_Punch_Code_Record WITH (NOLOCK) LEFT OUTER JOIN
                                dbo.tb_PunchAndStation ON dbo.tb_Punch_Code_Record.ZcID = dbo.tb_PunchAndStation.ProductID1 LEFT OUTER JOIN
                                dbo.tb_Station ON dbo.tb_PunchAndStation.StationID = dbo.tb_Station.StationID
				                WHERE  dbo.tb_Station.StationNo=@StationNo 
                                AND dbo.tb_Punch_Code_Record.barcode NOT IN(SELECT barcode FROM dbo.tb_Box_Record WITH (NOLOCK))";
                dt = DBUtility.SqlHelper.GetDataDateTable(DBUtility.SqlHelper.SqlConnString, CommandType.Text, strSql, Param("@StationNo", stationNo));
            }
            catch (Exception ex)
            {
                LogHelper.WriteErrLogBase(ex.ToString(), System.Reflection.MethodInfo.GetCurrentMethod().Name);
            }
            return dt;
        }

        public static string barCode(string serialNo)
        {
            // Reverse of the serial lookup: returns the barcode of the newest record carrying
            // exactly this SerialNo, or "".
            string barCode = "";
            try
            {
                string strSql = "select top 1 barcode from tb_Punch_Code_Record WHERE SerialNo=@SerialNo order by CreateTime desc ";
                DataTable dt = DBUtility.SqlHelper.GetDataDateTable(DBUtility.SqlHelper.SqlConnString, CommandType.Text, strSql, Param("@SerialNo", serialNo));
                if (dt != null && dt.Rows.Count > 0)
                {
                    barCode = dt.Rows[0]["barcode"].ToString();
                }
            }
            catch (Exception ex)
            {
                LogHelper.WriteErrLogBase(ex.ToString(), System.Reflection.MethodInfo.GetCurrentMethod().Name);
            }
            return barCode;
        }
        #endregion

        #region 激光机
        public static bool IsScan(string barCode)
        {
            // True once the barcode is in tb_ScanRecord_Laser, which AddScanRecord fills.
            bool flag = false;
            try
            {
                string sqlSql = "select ID from tb_ScanRecord_Laser where BarCode=@BarCode";
                DataTable dataTable = DBUtility.SqlHelper.GetDataDateTable(DBUtility.SqlHelper.SqlConnString, CommandType.Text, sqlSql, Param("@BarCode", barCode));
                if (dataTable!=null && dataTable.Rows.Count>0)
                {
                    flag = true;
                }
            }
            catch (Exception ex)
            {
                LogHelper.WriteErrLogBase(ex.ToString(), System.Reflection.MethodInfo.GetCurrentMethod().Name);
            }
            return flag;
        }

        public static bool IsScanNew(string barCode,string tableName)
        {
            // Checks both laser tables, tb_ScanRecord_Laser and tb_ScanRecord_LaserL, through
            // UNION ALL; a row in either is enough.
            bool flag = false;
            try
            {
                string sqlSql = "select ID from tb_ScanRecord_Laser where BarCode=@BarCode union all select ID from  tb_ScanRecord_LaserL  where BarCode=@BarCode";
                DataTable dataTable = DBUtility.SqlHelper.GetDataDateTable(DBUtility.SqlHelper.SqlConnString, CommandType.Text, sqlSql, Param("@BarCode", barCode));
                if (dataTable != null && dataTable.Rows.Count > 0)
                {
                    flag = true;
                }
            }
            catch (Exception ex)
            {
                LogHelper.WriteErrLogBase(ex.ToString(), System.Reflection.MethodInfo.GetCurrentMethod().Name);
            }
            return flag;
        }

        public static bool IsBarCodeExsit214(string barCode)
        {
            // Delegates to SjBarCodeIsInStockIn, so its answers for empty, non-20-character and
            // dotted codes apply here too.
            return SjBarCodeIsInStockIn(barCode);
        }

        public static DataTable GetScanRecord_Lasers(DateTime timeFr, DateTime timeTo, string barCode)
        {
            try
            {
                // The two times go into the filter through string.Format, which writes them in the
                // current culture's default date-time text, so SQL Server must be able to read
                // that format. The barcode, when given, stays a parameter, and the same filter is
                // applied to both tables.
                string strWhere = string.Format("ScanTime>='{0}' and ScanTime<='{1}'", timeFr, timeTo);
                if (!string.IsNullOrEmpty(barCode))
                {
                    strWhere = strWhere + " and BarCode=@BarCode";
                }
                // Rows from tb_ScanRecord_Laser get Cfg '高' and rows from tb_ScanRecord_LaserL get
                // '低', so the source table stays visible after the UNION ALL.
                string sqlSql = @"select BarCode,ScanTime,LeftOrRight,MCode,'高' as Cfg from tb_ScanRecord_Laser where "+strWhere+@"
                              union all select BarCode,ScanTime,LeftOrRight,MCode,'低' as Cfg from tb_ScanRecord_LaserL where "+strWhere;
                // @BarCode is always sent, as '' when barCode is null, but the SQL refers to it
                // only when the filter line was added. The method returns null, not an empty
                // table, when the query throws.
                return DBUtility.SqlHelper.GetDataDateTable(DBUtility.SqlHelper.SqlConnString, CommandType.Text, sqlSql, Param("@BarCode", barCode));
            }
            catch (Exception ex)
            {
                LogHelper.WriteErrLogBase(ex.ToString(), System.Reflection.MethodInfo.GetCurrentMethod().Name);
            }
            return null;
        }

        public static int AddScanRecord(string barCode)
        {
            // Inserts only the barcode. ScanTime is not written here, yet the shift queries filter
            // on it and GetScanRecord sorts by ID.
            int count = 0;
            try
            {
                string sqlSql = "insert into tb_ScanRecord_Laser(BarCode) values(@BarCode)";
                count = DBUtility.SqlHelper.ExecuteNonQuery(DBUtility.SqlHelper.SqlConnString, CommandType.Text, sqlSql, Param("@BarCode", barCode));
                return count;
            }
            catch (Exception ex)
            {
                LogHelper.WriteErrLogBase(ex.ToString(), System.Reflection.MethodInfo.GetCurrentMethod().Name);
            }
            return count;
        }

        public static int AddScanRecordNew(string barCode,string partCode,string leftOrright,string tableName)
        {
            int count = 0;
            try
            {
                // The target table name is spliced into the statement, so it must name a table
                // with BarCode, LeftOrRight and MCode columns; the two tables GetScanRecord_Lasers
                // reads have all three. partCode is stored as MCode.
                string sqlSql = "insert into "+tableName+"(BarCode,LeftOrRight,MCode) values(@BarCode,@LeftOrRight,@MCode)";
                count = DBUtility.SqlHelper.ExecuteNonQuery(DBUtility.SqlHelper.SqlConnString, CommandType.Text, sqlSql,
                    Param("@BarCode", barCode), Param("@LeftOrRight", leftOrright), Param("@MCode", partCode));
                return count;
            }
            catch (Exception ex)
            {
                LogHelper.WriteErrLogBase(ex.ToString(), System.Reflection.MethodInfo.GetCurrentMethod().Name);
            }
            return count;
        }

        public static string GetScanCountByClass(string workClass)
        {
            // Counts tb_ScanRecord_Laser rows in the current shift window and returns the count as
            // text, "0" on error. "白班" means today 07:30:00 to 19:29:59, and any other value means
            // the night window, whose dates depend on the current hour. tb_ScanRecord_LaserL is
            // not counted.
            string count = "0";
            try
            {
                string startDate = "";
                string endDate = "";
                if (workClass == "白班")
                {
                    startDate = (DateTime.Now).ToString("yyyy-MM-dd") + " 07:30:00";
                    endDate = (DateTime.Now).ToString("yyyy-MM-dd") + " 19:29:59";
                }
                else
                {
                    // Night window: from 08:00 onward it runs from tonight 19:30:00 to tomorrow
                    // 07:29:59, and before 08:00 from last night 19:30:00 to today 07:29:59.
                    // Example: at 02:00 the window started yesterday evening. At 07:45 the hour is
                    // still 7, so the window is the one that ended at 07:29:59, and scans after
                    // that time are not counted until 08:00.
                    if (DateTime.Now.Hour >= 8)
                    {
                        startDate = DateTime.Now.ToString("yyyy-MM-dd") + " 19:30:00";
                        endDate = (DateTime.Now.AddDays(1)).ToString("yyyy-MM-dd") + " 07:29:59";
                    }
                    else if (DateTime.Now.Hour >= 0 && DateTime.Now.Hour < 8)
                    {
                        startDate = (DateTime.Now.AddDays(-1)).ToString("yyyy-MM-dd") + " 19:30:00";
                        endDate = DateTime.Now.ToString("yyyy-MM-dd") + " 07:29:59";
                    }
                }
                // The bounds are text in the SQL and are compared with BETWEEN, which includes
                // both ends, to whole seconds.
                string strWhere = "ScanTime between '" + startDate + "' and '" + endDate + "' ";
                string sqlSql = "select Count(ID) as qty from tb_ScanRecord_Laser where  " + strWhere;
                DataTable dataTable = DBUtility.SqlHelper.GetDataDateTable(DBUtility.SqlHelper.SqlConnString, CommandType.Text, sqlSql);
                if (dataTable != null && dataTable.Rows.Count > 0)
                {
                    count = dataTable.Rows[0]["qty"].ToString();
                }
            }
            catch (Exception ex)
            {
                LogHelper.WriteErrLogBase(ex.ToString(), System.Reflection.MethodInfo.GetCurrentMethod().Name);
            }
            return count;
        }

        public static DataTable GetScanRecord(string workClass)
        {
            // Lists barcode and ScanTime for the same shift windows as GetScanCountByClass, newest
            // ID first. It returns null on error.
            DataTable dt = null;
            try
            {
                string startDate = "";
                string endDate = "";
                if (workClass == "白班")
                {
                    startDate = (DateTime.Now).ToString("yyyy-MM-dd") + " 07:30:00";
                    endDate = (DateTime.Now).ToString("yyyy-MM-dd") + " 19:29:59";
                }
                else
                {
                    if (DateTime.Now.Hour >= 8)
                    {
                        startDate = DateTime.Now.ToString("yyyy-MM-dd") + " 19:30:00";
                        endDate = (DateTime.Now.AddDays(1)).ToString("yyyy-MM-dd") + " 07:29:59";
                    }
                    else if (DateTime.Now.Hour >= 0 && DateTime.Now.Hour < 8)
                    {
                        startDate = (DateTime.Now.AddDays(-1)).ToString("yyyy-MM-dd") + " 19:30:00";
                        endDate = DateTime.Now.ToString("yyyy-MM-dd") + " 07:29:59";
                    }
                }
                string sqlSql = "select BarCode,ScanTime from tb_ScanRecord_Laser where ScanTime between '" + startDate + "' and '" + endDate + "' order by ID desc";
                dt = DBUtility.SqlHelper.GetDataDateTable(DBUtility.SqlHelper.SqlConnString, CommandType.Text, sqlSql);
            }
            catch (Exception ex)
            {
                LogHelper.WriteErrLogBase(ex.ToString(), System.Reflection.MethodInfo.GetCurrentMethod().Name);
            }
            return dt;
        }

        /// <summary>
        /// 转产配套完成后取得特性表对应的料号
        /// </summary>
        /// <param name="partID"></param>
        /// <param name="stationNo"></param>
        /// <returns></returns>
        public static DataTable GetZCPartInfo(string partID,string stationNo)
        {
            // Given a ProductID that appears as ProductID2, returns the paired ProductID1 products
            // at the station, with part number, name and IsHigh. There is one row per pairing, and
            // the table is empty when partID is not paired there.
            DataTable dt = new DataTable();
            try
            {
                string sqlSql = @"SELECT dbo.tb_Product.PartNo,dbo.tb_Product.ProductID,dbo.tb_Product.ProductName,dbo.tb_Product.IsHigh
                                FROM dbo.tb_PunchAndStation LEFT OUTER JOIN
                                dbo.tb_Product ON dbo.tb_PunchAndStation.ProductID1 = dbo.tb_Product.ProductID LEFT OUTER JOIN
                                dbo.tb_Station ON dbo.tb_PunchAndStation.StationID = dbo.tb_Station.StationID
                                where dbo.tb_PunchAndStation.ProductID2=@ProductID2 and dbo.tb_Station.StationNo=@StationNo";
                dt = DBUtility.SqlHelper.GetDataDateTable(DBUtility.SqlHelper.SqlConnString, CommandType.Text, sqlSql, Param("@ProductID2", partID), Param("@StationNo", stationNo));
            }
            catch (Exception ex)
            {
                LogHelper.WriteErrLogBase(ex.ToString(), System.Reflection.MethodInfo.GetCurrentMethod().Name);
            }
            return dt;
        }

        public static DataTable GetPlanInfoByOrderNo(string orderNo)
        {
            // Returns all plan lines of an order with product name, counts and status. The order
            // number must match exactly.
            DataTable dt = new DataTable();
            try
            {
                string sqlSql = @"SELECT dbo.tb_Product.ProductName, dbo.tb_Plan_Punch.OrderNo, dbo.tb_Plan_Punch.PartNo, 
                                dbo.tb_Plan_Punch.OrderCount,dbo.tb_Plan_Punch.IsFinish,dbo.tb_Plan_Punch.CompleteCount
                                FROM dbo.tb_Plan_Punch LEFT OUTER JOIN
                                dbo.tb_Product ON dbo.tb_Plan_Punch.PartNo = dbo.tb_Product.PartNo where dbo.tb_Plan_Punch.OrderNo=@OrderNo";
                dt = DBUtility.SqlHelper.GetDataDateTable(DBUtility.SqlHelper.SqlConnString, CommandType.Text, sqlSql, Param("@OrderNo", orderNo));
            }
            catch (Exception ex)
            {
                LogHelper.WriteErrLogBase(ex.ToString(), System.Reflection.MethodInfo.GetCurrentMethod().Name);
            }
            return dt;
        }

        public static string GetPlanIDByOrderNo(string orderNo,string partNo)
        {
            // Returns the oldest plan, by CreateTime ascending, for the order and part whose
            // IsFinish is not 1, or "" when none exists. Plans closed with IsFinish 3 are still
            // candidates here.
            string planID = "";
            try
            {
                string sqlsql = @"SELECT top 1 ID FROM dbo.tb_Plan_Punch where OrderNo=@OrderNo and PartNo=@PartNo and IsFinish <> 1
                                    order by CreateTime ";
                DataTable dt = DBUtility.SqlHelper.GetDataDateTable(DBUtility.SqlHelper.SqlConnString, CommandType.Text, sqlsql, Param("@OrderNo", orderNo), Param("@PartNo", partNo));
                if (dt != null && dt.Rows.Count > 0)
                {
                    planID = dt.Rows[0]["ID"].ToString();
                }
            }
            catch (Exception ex)
            {
                LogHelper.WriteErrLogBase(ex.ToString(), System.Reflection.MethodInfo.GetCurrentMethod().Name);
            }
            return planID;
        }

        public static DataTable DetailOrderNo(string orderNo)
        {
            // Returns an order's lines sorted by their Item column, with part number, product name
            // and ordered quantity.
            DataTable dt = new DataTable();
            try
            {
                string sqlSql = @"SELECT dbo.tb_Plan_Punch.Item, dbo.tb_Plan_Punch.PartNo, dbo.tb_Product.ProductName, 
                            dbo.tb_Plan_Punch.OrderCount
                            FROM dbo.tb_Plan_Punch LEFT OUTER JOIN
                            dbo.tb_Product ON dbo.tb_Plan_Punch.PartNo = dbo.tb_Product.PartNo
                            where dbo.tb_Plan_Punch.OrderNo=@OrderNo order by dbo.tb_Plan_Punch.Item";
                dt = DBUtility.SqlHelper.GetDataDateTable(DBUtility.SqlHelper.SqlConnString, CommandType.Text, sqlSql, Param("@OrderNo", orderNo));
            }
            catch (Exception ex)
            {
                LogHelper.WriteErrLogBase(ex.ToString(), System.Reflection.MethodInfo.GetCurrentMethod().Name);
            }
            return dt;
        }
        #endregion
        #region 214


        /// <summary>
        /// 取得剩余件料号
        /// </summary>
        /// <returns></returns>
        public static DataTable GetOtherPart(string stationNo,string partNo)
        {
            // Lists every part configured for a product at a station, flattening the slot columns
            // of tb_PunchAndStation into rows of PartNo, PartName, IsCheck and Qty. The batch
            // fills a temp table #a with one INSERT per slot and returns its rows that have a part
            // number. Errors go to LogErrBLL and leave the result null.
            DataTable dt = null;
            try
            {
                // The OBJECT_ID check drops any #a left on the same session, so the batch can run
                // again on a reused connection. Slot 2 is always listed with Qty '1'. Slots 3, 4,
                // 5, 9, 10 and 11 take IsCheck '是' and their own Qty column, and slots 6, 7, 8,
                // 12, 13 and 14 get an empty IsCheck. An empty slot joins no product and gives a
                // NULL PartNo, which the final filter removes. Example: a pairing with only
                // ProductID2, ProductID3 and ProductID6 set returns three rows.
                string strSql = @"IF OBJECT_ID('TEMPDB..#a') IS NOT NULL
                                DROP TABLE #a
                                create table #a (PartNo nvarchar(100),PartName nvarchar(100),IsCheck nvarchar(10),Qty nvarchar(10))

                                INSERT INTO #a( PartNo,PartName, IsCheck,Qty )
                                SELECT p2.PartNo ,p2.ProductName ,'是','1' FROM dbo.tb_PunchAndStation ps
                                LEFT OUTER JOIN dbo.tb_Station s ON ps.StationID=s.StationID
                                LEFT OUTER JOIN dbo.tb_Product p1 ON ps.ProductID1=p1.ProductID
                                LEFT OUTER JOIN dbo.tb_Product p2 ON ps.ProductID2=p2.ProductID
                                WHERE s.StationNo=@StationNo AND p1.PartNo=@PartNo
                                INSERT INTO #a( PartNo,PartName, IsCheck,Qty )                                
                                SELECT p2.PartNo ,p2.ProductName ,'是',Qty3 FROM dbo.tb_PunchAndStation ps
                                LEFT OUTER JOIN dbo.tb_Station s ON ps.StationID=s.StationID
                                LEFT OUTER JOIN dbo.tb_Product p1 ON ps.ProductID1=p1.ProductID
                                LEFT OUTER JOIN dbo.tb_Product p2 ON ps.ProductID3=p2.ProductID
                                WHERE s.StationNo=@StationNo AND p1.PartNo=@PartNo
                                INSERT INTO #a( PartNo,PartName, IsCheck,Qty )
                                SELECT p2.PartNo ,p2.ProductName ,'是',Qty4 FROM dbo.tb_PunchAndStation ps
                                LEFT OUTER JOIN dbo.tb_Station s ON ps.StationID=s.StationID
                                LEFT OUTER JOIN dbo.tb_Product p1 ON ps.ProductID1=p1.ProductID
                                LEFT OUTER JOIN dbo.tb_Product p2 ON ps.ProductID4=p2.ProductID
                                WHERE s.StationNo=@StationNo AND p1.PartNo=@PartNo
                                INSERT INTO #a( PartNo,PartName, IsCheck,Qty )
                                SELECT p2.PartNo ,p2.ProductName ,'是',Qty5 FROM dbo.tb_PunchAndStation ps
                                LEFT OUTER JOIN dbo.tb_Station s ON ps.StationID=s.StationID
                                LEFT OUTER JOIN dbo.tb_Product p1 ON ps.ProductID1=p1.ProductID
                                LEFT OUTER JOIN dbo.tb_Product p2 ON ps.ProductID5=p2.ProductID
                                WHERE s.StationNo=@StationNo AND p1.PartNo=@PartNo
                                
                                INSERT INTO #a( PartNo,PartName, IsCheck,Qty )
                                SELECT p2.PartNo ,p2.ProductName ,'是',Qty9 FROM dbo.tb_PunchAndStation ps
                                LEFT OUTER JOIN dbo.tb_Station s ON ps.StationID=s.StationID
                                LEFT OUTER JOIN dbo.tb_Product p1 ON ps.ProductID1=p1.ProductID
                                LEFT OUTER JOIN dbo.tb_Product p2 ON ps.ProductID9=p2.ProductID
                                WHERE s.StationNo=@StationNo AND p1.PartNo=@PartNo
                                INSERT INTO #a( PartNo,PartName, IsCheck,Qty )
                                SELECT p2.PartNo ,p2.ProductName ,'是',Qty10 FROM dbo.tb_PunchAndStation ps
                                LEFT OUTER JOIN dbo.tb_Station s ON ps.StationID=s.StationID
                                LEFT OUTER JOIN dbo.tb_Product p1 ON ps.ProductID1=p1.ProductID
                                LEFT OUTER JOIN dbo.tb_Product p2 ON ps.ProductID10=p2.ProductID
                                WHERE s.StationNo=@StationNo AND p1.PartNo=@PartNo
                                INSERT INTO #a( PartNo,PartName, IsCheck,Qty )
                                SELECT p2.PartNo ,p2.ProductName ,'是',Qty11 FROM dbo.tb_PunchAndStation ps
                                LEFT OUTER JOIN dbo.tb_Station s ON ps.StationID=s.StationID
                                LEFT OUTER JOIN dbo.tb_Product p1 ON ps.ProductID1=p1.ProductID
                                LEFT OUTER JOIN dbo.tb_Product p2 ON ps.ProductID11=p2.ProductID
                                WHERE s.StationNo=@StationNo AND p1.PartNo=@PartNo

                                INSERT INTO #a( PartNo,PartName,  IsCheck,Qty )
                                SELECT p2.PartNo ,p2.ProductName ,'',Qty6 FROM dbo.tb_PunchAndStation ps
                                LEFT OUTER JOIN dbo.tb_Station s ON ps.StationID=s.StationID
                                LEFT OUTER JOIN dbo.tb_Product p1 ON ps.ProductID1=p1.ProductID
                                LEFT OUTER JOIN dbo.tb_Product p2 ON ps.ProductID6=p2.ProductID
                                WHERE s.StationNo=@StationNo AND p1.PartNo=@PartNo
                                INSERT INTO #a( PartNo,PartName,  IsCheck ,Qty)
                                SELECT p2.PartNo ,p2.ProductName ,'' ,Qty7 FROM dbo.tb_PunchAndStation ps
                                LEFT OUTER JOIN dbo.tb_Station s ON ps.StationID=s.StationID
                                LEFT OUTER JOIN dbo.tb_Product p1 ON ps.ProductID1=p1.ProductID
                                LEFT OUTER JOIN dbo.tb_Product p2 ON ps.ProductID7=p2.ProductID
                                WHERE s.StationNo=@StationNo AND p1.PartNo=@PartNo
                                INSERT INTO #a( PartNo,PartName,  IsCheck,Qty )
                                SELECT p2.PartNo ,p2.ProductName ,'',Qty8 FROM dbo.tb_PunchAndStation ps
                                LEFT OUTER JOIN dbo.tb_Station s ON ps.StationID=s.StationID
                                LEFT OUTER JOIN dbo.tb_Product p1 ON ps.ProductID1=p1.ProductID
                                LEFT OUTER JOIN dbo.tb_Product p2 ON ps.ProductID8=p2.ProductID
                                WHERE s.StationNo=@StationNo AND p1.PartNo=@PartNo

                                INSERT INTO #a( PartNo,PartName,  IsCheck,Qty )
                                SELECT p2.PartNo ,p2.ProductName ,'',Qty12 FROM dbo.tb_PunchAndStation ps
                                LEFT OUTER JOIN dbo.tb_Station s ON ps.StationID=s.StationID
                                LEFT OUTER JOIN dbo.tb_Product p1 ON ps.ProductID1=p1.ProductID
                                LEFT OUTER JOIN dbo.tb_Product p2 ON ps.ProductID12=p2.ProductID
                                WHERE s.StationNo=@StationNo AND p1.PartNo=@PartNo
                                INSERT INTO #a( PartNo,PartName,  IsCheck ,Qty)
                                SELECT p2.PartNo ,p2.ProductName ,'' ,Qty13 FROM dbo.tb_PunchAndStation ps
                                LEFT OUTER JOIN dbo.tb_Station s ON ps.StationID=s.StationID
                                LEFT OUTER JOIN dbo.tb_Product p1 ON ps.ProductID1=p1.ProductID
                                LEFT OUTER JOIN dbo.tb_Product p2 ON ps.ProductID13=p2.ProductID
                                WHERE s.StationNo=@StationNo AND p1.PartNo=@PartNo
                                INSERT INTO #a( PartNo,PartName,  IsCheck,Qty )
                                SELECT p2.PartNo ,p2.ProductName ,'',Qty14 FROM dbo.tb_PunchAndStation ps
                                LEFT OUTER JOIN dbo.tb_Station s ON ps.StationID=s.StationID
                                LEFT OUTER JOIN dbo.tb_Product p1 ON ps.ProductID1=p1.ProductID
                                LEFT OUTER JOIN dbo.tb_Product p2 ON ps.ProductID14=p2.ProductID
                                WHERE s.StationNo=@StationNo AND p1.PartNo=@PartNo

                                SELECT * FROM #a where isnull(PartNo,'')<>''";
                dt = DBUtility.SqlHelper.GetDataDateTable(DBUtility.SqlHelper.SqlConnString, CommandType.Text, strSql, Param("@StationNo", stationNo), Param("@PartNo", partNo));
            }
            catch(Exception ex)
            {
                MESClassLibrary.BLL.Log.LogErrBLL.AddInfo(ex.ToString(), System.Reflection.MethodInfo.GetCurrentMethod());
            }
            return dt;
        }

        public static int SavePartAndProduct_New(string barcode, string BcpID, string ZcID, string OrderNo, string WorkClass, string planID, string SerialNo,
                                                string barCode1, string barCode2, string barCode3, string barCode4, string barCode5, string barCode6,string 
                                                stationId, string description)
        {
            // Adds a record with its serial and up to six component barcodes in barCode1 to
            // barCode6; unused slots are stored as '' through Param. The station description is
            // stored with '@' appended, so "Line A" is saved as "Line A@" and a null description
            // as "@".
            int res = 0;
            try
            {
                string strSql = " \r\n" +
                                "                                INSERT INTO [dbo].[tb_Punch_Code_Record]\r\n" +
                                "                                                   ([ID]\r\n" +
                                "                                                   ,[barcode]\r\n" +
                                "                                                   ,[BcpID]\r\n" +
                                "                                                   ,[ZcID]\r\n" +
                                "                                                   ,[OrderNo]\r\n" +
                                "                                                   ,[WorkClass]\r\n" +
                                "                                                   ,[CreateTime], PlanID,SerialNo\r\n" +
                                "                                                    ,barCode1,barCode2,barCode3\r\n" +
                                "                                                    ,barCode4,barCode5,barCode6,StationId,StationDescription)\r\n" +
                                "                                             VALUES\r\n" +
                                "                                                   ((select newid())\r\n" +
                                "                                                   ,@Barcode\r\n" +
                                "                                                   ,@BcpID\r\n" +
                                "                                                   ,@ZcID\r\n" +
                                "                                                   ,@OrderNo\r\n" +
                                "                                                   ,@WorkClass\r\n" +
                                "                                                   ,(select getdate()), @PlanID,@SerialNo\r\n" +
                                "                                                    ,@BarCode1,@BarCode2,@BarCode3\r\n" +
                                "                                                    ,@BarCode4,@BarCode5,@BarCode6,@StationId,@Description)";
                res = DBUtility.SqlHelper.ExecuteNonQuery(DBUtility.SqlHelper.SqlConnString, CommandType.Text, strSql,
                    Param("@Barcode", barcode), Param("@BcpID", BcpID), Param("@ZcID", ZcID), Param("@OrderNo", OrderNo),
                    Param("@WorkClass", WorkClass), Param("@PlanID", planID), Param("@SerialNo", SerialNo),
                    Param("@BarCode1", barCode1), Param("@BarCode2", barCode2), Param("@BarCode3", barCode3),
                    Param("@BarCode4", barCode4), Param("@BarCode5", barCode5), Param("@BarCode6", barCode6),
                    Param("@StationId", stationId), Param("@Description", description + "@"));

                return res;
            }
            catch (Exception ex)
            {
                LogHelper.WriteErrLogBase(ex.ToString(), System.Reflection.MethodInfo.GetCurrentMethod().Name);

                return res;
            }
        }

        public static bool IsNeedVisual(string partNo)
        {
            // True when the part number is listed in tb_SpecialVisual. The same table drives
            // record selection in VisualRetest and VisualReset_1.
            bool flag = false;
            try
            {
                string strSql = "select ID from tb_SpecialVisual where SpecialPartNo=@SpecialPartNo";
                DataTable dt=DBUtility.SqlHelper.GetDataDateTable(DBUtility.SqlHelper.SqlConnString, CommandType.Text, strSql, Param("@SpecialPartNo", partNo));
                if (dt!=null && dt.Rows.Count>0)
                {
                    flag = true;
                }
            }
            catch (Exception ex)
            {
                MESClassLibrary.BLL.Log.LogErrBLL.AddInfo(ex.ToString(), System.Reflection.MethodInfo.GetCurrentMethod());
            }
            return flag;
        }
        public static int AddCompleteCountAndFinish(string ID)
        {
            // Counts one piece and closes the plan once it is full, as separate commands with no
            // transaction: the increment, a read of both counts, then IsFinish = 3 if
            // CompleteCount >= OrderCount. Example: OrderCount 10 with CompleteCount 9 becomes 10
            // of 10, so IsFinish is set to 3; from 8 it would become 9 and stay open. The return
            // is the row count of the last update run, which is 1 for a known plan either way.
            int res = 0;
            try
            {
                string strSql = " update tb_Plan_Punch set CompleteCount = CompleteCount + 1 where ID = @ID ";

                res = DBUtility.SqlHelper.ExecuteNonQuery(DBUtility.SqlHelper.SqlConnString, CommandType.Text, strSql, Param("@ID", ID));

                string strSqlC = @" select OrderCount,CompleteCount from  tb_Plan_Punch  where ID = @ID ";
                DataTable dt = DBUtility.SqlHelper.GetDataDateTable(DBUtility.SqlHelper.SqlConnString, CommandType.Text, strSqlC, Param("@ID", ID));
                if (dt!=null && dt.Rows.Count>0)
                {
                    // A NULL count reads as an empty string and int.Parse throws. The increment
                    // has already been committed by then, and the catch returns its row count.
                    if (int.Parse(dt.Rows[0]["CompleteCount"].ToString())>=int.Parse(dt.Rows[0]["OrderCount"].ToString()))
                    {
                        string strSql1 = @" update tb_Plan_Punch set IsFinish = 3 where ID = @ID ";
                        res = DBUtility.SqlHelper.ExecuteNonQuery(DBUtility.SqlHelper.SqlConnString, CommandType.Text, strSql1, Param("@ID", ID));
                    }
                }

                return res;
            }
            catch (Exception ex)
            {
                LogHelper.WriteErrLogBase(ex.ToString(), System.Reflection.MethodInfo.GetCurrentMethod().Name);

                return res;
            }
        }

        public static string SearchIdByBarCode(string barCode)
        {
            // Returns the ID of the newest record for the barcode, the key UpdatePrintTime and
            // UpdateZcCodeTime take, or "" when there is none.
            string id = "";
            try
            {
                string strSql = @"
                                select top 1 ID from tb_Punch_Code_Record
                                         where barcode =@BarCode
order by CreateTime desc
                            ";
                DataTable dt = DBUtility.SqlHelper.GetDataDateTable(DBUtility.SqlHelper.SqlConnString, CommandType.Text, strSql, Param("@BarCode", barCode));
                if (dt!=null && dt.Rows.Count>0)
                {
                    id = dt.Rows[0]["ID"].ToString();
                }
            }
            catch (Exception ex)
            {
                LogHelper.WriteErrLogBase(ex.ToString(), System.Reflection.MethodInfo.GetCurrentMethod().Name);
            }
            return id;
        }

        public static bool IsHigh(string zcPartNo)
        {
            // True only when the IsHigh value of the first product with this part number reads as
            // "1". NULL, 0, an unknown part number or an error give false.
            bool flag = false;
            try
            {
                string strSql = @"
                                select IsHigh from tb_Product where PartNo=@PartNo";
                DataTable dt = DBUtility.SqlHelper.GetDataDateTable(DBUtility.SqlHelper.SqlConnString, CommandType.Text, strSql, Param("@PartNo", zcPartNo));
                if (dt!=null && dt.Rows.Count>0)
                {
                    flag = (dt.Rows[0]["IsHigh"].ToString() == "1" ? true : false);
                }
            }
            catch (Exception ex)
            {
                LogHelper.WriteErrLogBase(ex.ToString(), System.Reflection.MethodInfo.GetCurrentMethod().Name);
            }
            return flag;
        }

        public static int AddDel(string barCode)
        {
            // Moves the newest record for the barcode into tb_Punch_Code_Record_Del. One batch
            // copies it with SELECT * and then deletes the row with the same ID, both picking the
            // newest by CreateTime. The copy needs tb_Punch_Code_Record_Del to have the same
            // columns in the same order. DelInfoByBarCode reads the copy back, and errors go to
            // LogErrBLL.
            int count = 0;
            try
            {
                string strSql = @"insert into tb_Punch_Code_Record_Del select top 1 * from tb_Punch_Code_Record WITH (NOLOCK) where barcode = @BarCode order by CreateTime desc;
                    DELETE FROM tb_Punch_Code_Record WHERE ID=(select top 1 ID from tb_Punch_Code_Record WITH (NOLOCK) where barcode = @BarCode order by CreateTime DESC)";
                count = DBUtility.SqlHelper.ExecuteNonQuery(DBUtility.SqlHelper.SqlConnString, CommandType.Text, strSql, Param("@BarCode", barCode));
            }
            catch(Exception ex)
            {
                MESClassLibrary.BLL.Log.LogErrBLL.AddInfo(ex.ToString(), System.Reflection.MethodInfo.GetCurrentMethod());
            }
            return count;
        }

        public static DataTable DelInfoByBarCode(string barCode)
        {
            DataTable dt = null;
            try
            {
                // Returns the newest deleted copy for the barcode, or null on error.
                string strSql = @"select top 1 * from tb_Punch_Code_Record_Del WITH (NOLOCK) where barcode = @BarCode order by CreateTime desc";
                dt = DBUtility.SqlHelper.GetDataDateTable(DBUtility.SqlHelper.SqlConnString, CommandType.Text, strSql, Param("@BarCode", barCode));
            }
            catch(Exception ex)
            {
                MESClassLibrary.BLL.Log.LogErrBLL.AddInfo(ex.ToString(), System.Reflection.MethodInfo.GetCurrentMethod());
            }
            return dt;
        }

        public static int VisualRetest(string stationNo)
        {
            int count = 0;
            try
            {
                // Among the station's records with ToVisual 0 whose product's part number is
                // listed in tb_SpecialVisual, the newest by CreateTime gets ToVisual 1 and
                // PrintTime NULL. That drops it out of HavePrint and makes HaveNotPrint true
                // again. When nothing qualifies, the subquery yields NULL and no row changes.
                string strSql = @"UPDATE dbo.tb_Punch_Code_Record SET ToVisual=1 ,PrintTime = NULL
                                WHERE id=(
                                SELECT TOP 1  r.ID
                                FROM dbo.tb_SpecialVisual LEFT OUTER JOIN
                                dbo.tb_Product ON dbo.tb_SpecialVisual.SpecialPartNo = dbo.tb_Product.PartNo RIGHT OUTER JOIN
                                dbo.tb_Punch_Code_Record AS r ON dbo.tb_Product.ProductID = r.ZcID LEFT OUTER JOIN
                                dbo.tb_PunchAndStation AS p ON r.ZcID = p.ProductID1 LEFT OUTER JOIN
                                dbo.tb_Station AS s ON p.StationID = s.StationID
			                    WHERE dbo.tb_SpecialVisual.SpecialPartNo IS NOT NULL
			                    AND  r.ToVisual=0
                                AND s.StationNo=@StationNo 
						        ORDER by r.CreateTime DESC)";
                count = DBUtility.SqlHelper.ExecuteNonQuery(DBUtility.SqlHelper.SqlConnString, CommandType.Text, strSql, Param("@StationNo", stationNo));
                return count;
            }
            catch (Exception ex)
            {
                MESClassLibrary.BLL.Log.LogErrBLL.AddInfo(ex.ToString(), System.Reflection.MethodInfo.GetCurrentMethod());
                return count;
            }
        }
        #region  门槛
        /// <summary>
        /// 取得屏幕信息
        /// </summary>
        /// <param name="stationId"></param>
        /// <returns></returns>
        public static DataTable GetProScreen_1(string stationId)
        {
            // Same three-round choice as GetProScreen, IsFinish 1 then 0 then 2, on
            // tb_Plan_Punch_214, filtered on the plan's own StationId instead of through the
            // pairing table. There is no top 1, so every plan of the winning status comes back,
            // newest first. The first query names the station description Des1 and the fallbacks
            // name it Des, so the column name depends on which round answered.
            DataTable dt = new DataTable();
            try
            {
                string strSql = @"
                                SELECT a.*,b.ProductName,b.IsHigh,b.ProductID,s.Des Des1
                                FROM [WELVENEX].[dbo].[tb_Plan_Punch_214] a
                                LEFT OUTER JOIN dbo.tb_Product b ON a.PartNo=b.PartNo
                                LEFT OUTER JOIN dbo.tb_Station s ON a.StationId=s.StationID
                                WHERE a.StationId=@StationId AND IsFinish=1
                                order by CreateTime desc
                            ";
                dt = DBUtility.SqlHelper.GetDataDateTable(DBUtility.SqlHelper.SqlConnString, CommandType.Text, strSql, Param("@StationId", stationId));
                if (dt == null || dt.Rows.Count < 1)
                {
                    strSql = @"
                                SELECT a.*,b.ProductName,b.IsHigh,b.ProductID,s.Des
                                FROM [WELVENEX].[dbo].[tb_Plan_Punch_214] a
                                LEFT OUTER JOIN dbo.tb_Product b ON a.PartNo=b.PartNo
                                LEFT OUTER JOIN dbo.tb_Station s ON a.StationId=s.StationID
                                WHERE a.StationId=@StationId AND IsFinish=0
                                order by CreateTime desc
                            ";
                    dt = DBUtility.SqlHelper.GetDataDateTable(DBUtility.SqlHelper.SqlConnString, CommandType.Text, strSql, Param("@StationId", stationId));
                }
                if (dt == null || dt.Rows.Count < 1)
                {
                    strSql = @"
                                SELECT a.*,b.ProductName,b.IsHigh,b.ProductID,s.Des
                                FROM [WELVENEX].[dbo].[tb_Plan_Punch_214] a
                                LEFT OUTER JOIN dbo.tb_Product b ON a.PartNo=b.PartNo
                                LEFT OUTER JOIN dbo.tb_Station s ON a.StationId=s.StationID
                                WHERE a.StationId=@StationId AND IsFinish=2
                                order by CreateTime desc
                            ";
                    dt = DBUtility.SqlHelper.GetDataDateTable(DBUtility.SqlHelper.SqlConnString, CommandType.Text, strSql, Param("@StationId", stationId));
                }
                return dt;
            }
            catch (Exception ex)
            {
                LogHelper.WriteErrLogBase(ex.ToString(), System.Reflection.MethodInfo.GetCurrentMethod().Name);

                return dt;
            }
        }

        /// <summary>
        /// 按计划单号查找详细信息
        /// </summary>
        /// <param name="id"></param>
        /// <param name="stationNo"></param>
        /// <param name="plan"></param>
        /// <returns></returns>
        public static DataTable GetProScreenPlan_1(string id,string stationNo, string plan)
        {
            // Same navigation as GetProScreenPlan over tb_Plan_Punch_214, with the one-second step
            // forward, the plain '<' backward and the same IsFinish 3 exclusion. The neighbour
            // queries have no top 1, so they return every later or earlier plan of the station,
            // nearest first.
            DataTable dt = new DataTable();
            try
            {
                if (plan == "下一计划")
                {
                    string time = "";
                    string strTimeSql = " select CreateTime from tb_Plan_Punch_214 where ID = @ID ";
                    DataTable dtTime = DBUtility.SqlHelper.GetDataDateTable(DBUtility.SqlHelper.SqlConnString, CommandType.Text, strTimeSql, Param("@ID", id));
                    if (dtTime!=null && dtTime.Rows.Count>0)
                    {
                        time = dtTime.Rows[0][0].ToString();
                        
                        // 时间累加1秒
                        time = NumericParse.StringToDateTime(time).Value.AddSeconds(1).ToString("yyyy-MM-dd HH:mm:ss");
                    }
                    DateTime tempTime = DateTime.Now;
                    DateTime.TryParse(time, out tempTime);
                    string strSql = "\r\n" +
                                    "                                SELECT a.*,b.ProductName,b.IsHigh,b.ProductID,s.Des\r\n" +
                                    "                                FROM tb_Plan_Punch_214 a\r\n" +
                                    "                                LEFT OUTER JOIN dbo.tb_Product b ON a.PartNo=b.PartNo\r\n" +
                                    "                                LEFT OUTER JOIN dbo.tb_Station s ON a.StationId=s.StationID\r\n" +
                                    "                                WHERE s.StationNo = @StationNo\r\n" +
                                    "                                and a.IsFinish <> 3\r\n" +
                                    "                                and a.CreateTime > '" + tempTime.ToString("yyyy-MM-dd HH:mm:ss") + "'\r\n" +
                                    "                                order by a.CreateTime asc\r\n" +
                                    "                            ";
                    dt = DBUtility.SqlHelper.GetDataDateTable(DBUtility.SqlHelper.SqlConnString, CommandType.Text, strSql, Param("@StationNo", stationNo));
                }
                else if (plan == "上一计划")
                {
                    string time = "";
                    string strTimeSql = " select CreateTime from tb_Plan_Punch_214 where ID = @ID ";
                    DataTable dtTime = DBUtility.SqlHelper.GetDataDateTable(DBUtility.SqlHelper.SqlConnString, CommandType.Text, strTimeSql, Param("@ID", id));
                    if (dtTime != null && dtTime.Rows.Count > 0)
                    {
                        time = dtTime.Rows[0][0].ToString();
                    }
                    // Only the previous-plan branch writes the time query's text to the general
                    // log.
                    LogHelper.WriteLog(" 语句3:" + strTimeSql, "");
                    DateTime tempTime = DateTime.Now;
                    DateTime.TryParse(time, out tempTime);
                    string strSql = "\r\n" +
                                    "                                SELECT a.*,b.ProductName,b.IsHigh,b.ProductID,s.Des\r\n" +
                                    "                                FROM tb_Plan_Punch_214 a\r\n" +
                                    "                                LEFT OUTER JOIN dbo.tb_Product b ON a.PartNo=b.PartNo\r\n" +
                                    "                                LEFT OUTER JOIN dbo.tb_Station s ON a.StationId=s.StationID\r\n" +
                                    "                                WHERE s.StationNo = @StationNo\r\n" +
                                    "                                and a.IsFinish <> 3\r\n" +
                                    "                                and a.CreateTime < '" + tempTime.ToString("yyyy-MM-dd HH:mm:ss") + "'\r\n" +
                                    "                                order by a.CreateTime desc\r\n" +
                                    "                            ";
                    dt = DBUtility.SqlHelper.GetDataDateTable(DBUtility.SqlHelper.SqlConnString, CommandType.Text, strSql, Param("@StationNo", stationNo));
                }
                else if (plan == "当前计划")
                {
                    // Returns the plan by ID with product and station columns, with no pairing
                    // join, so one ID gives at most one row.
                    string strSql = "\r\n" +
                                    "                                    SELECT a.*,b.ProductName,b.IsHigh,b.ProductID,s.Des\r\n" +
                                    "                                    FROM tb_Plan_Punch_214 a\r\n" +
                                    "                                    LEFT OUTER JOIN dbo.tb_Product b ON a.PartNo=b.PartNo\r\n" +
                                    "                                    LEFT OUTER JOIN dbo.tb_Station s ON a.StationId=s.StationID\r\n" +
                                    "                                    where a.ID=@ID\r\n" +
                                    "                            ";
                    dt = DBUtility.SqlHelper.GetDataDateTable(DBUtility.SqlHelper.SqlConnString, CommandType.Text, strSql, Param("@ID", id));
                }
                return dt;
            }
            catch (Exception ex)
            {
                LogHelper.WriteErrLogBase(ex.ToString(), System.Reflection.MethodInfo.GetCurrentMethod().Name);

                return dt;
            }
        }

        /// <summary>
        /// 按日期查找计划单
        /// </summary>
        /// <param name="starttime"></param>
        /// <param name="endtime"></param>
        /// <param name="stationNo"></param>
        /// <returns></returns>
        public static DataTable QueryPlanDetail_1(string starttime, string endtime, string stationNo)
        {
            // Lists a station's tb_Plan_Punch_214 plans from the start of starttime's day to the
            // end of endtime's day, oldest first, without IsFinish 3. The date strings get the
            // same " 00:00:00" and " 23:59:59" suffixes as in QueryPlanDetail, but the station is
            // joined on the plan's own StationId.
            DataTable dt = new DataTable();
            try
            {
                string strSql = "\r\n" +
                                    "                                    SELECT a.ID,a.OrderNo,a.PartNo,a.OrderCount,a.CompleteCount,a.BadCount,a.IsFinish,b.ProductName\r\n" +
                                    "                                    FROM tb_Plan_Punch_214 a\r\n" +
                                    "                                    LEFT OUTER JOIN dbo.tb_Product b ON a.PartNo=b.PartNo\r\n" +
                                    "                                    LEFT OUTER JOIN dbo.tb_Station s ON a.StationId=s.StationID\r\n" +
                                    "                                    WHERE s.StationNo= @StationNo" + @"
                                    and a.CreateTime >= @StartTime and a.CreateTime <= @EndTime
                                    and IsFinish <> 3
                                    order by CreateTime 
                            ";
                dt = DBUtility.SqlHelper.GetDataDateTable(DBUtility.SqlHelper.SqlConnString, CommandType.Text, strSql,
                    Param("@StartTime", starttime + " 00:00:00"), Param("@EndTime", endtime + " 23:59:59"), Param("@StationNo", stationNo));

                return dt;
            }
            catch (Exception ex)
            {
                LogHelper.WriteErrLogBase(ex.ToString(), System.Reflection.MethodInfo.GetCurrentMethod().Name);

                return dt;
            }
        }

        public static DataTable HavePrint_1(string stationId)
        {
            // Door-sill counterpart of HavePrint: returns the newest
            // tb_Punch_Code_Record_DoorSill_214 row at the station with ToVisual 0 and no
            // PrintTime, with every record column plus part number and name. It returns null on
            // error, and UpdateVisualFlag is what sets ToVisual to 0 on these rows.
            DataTable result = null;
            try
            {
                string strSql = @"SELECT top 1 p.PartNo,r.*,p.ProductName 
                                FROM tb_Punch_Code_Record_DoorSill_214 r WITH(NOLOCK)
                                LEFT OUTER JOIN dbo.tb_Product p ON r.ZcID=p.ProductID
                                WHERE (r.ToVisual=0 and isNull(r.PrintTime,'')='')
                                AND r.StationId=@StationId 
                                order by r.CreateTime desc";
                result = DBUtility.SqlHelper.GetDataDateTable(DBUtility.SqlHelper.SqlConnString, CommandType.Text, strSql, Param("@StationId", stationId));
            }
            catch (Exception ex)
            {
                LogHelper.WriteErrLogBase(ex.ToString(), System.Reflection.MethodInfo.GetCurrentMethod().Name);
            }
            return result;
        }

        public static int UpdateVisualFlag(string stationId)
        {
            // Releases the newest unprinted door-sill record at the station by setting ToVisual to
            // 0 and FinishTime to the server time. That makes it the row HavePrint_1 returns until
            // UpdatePrintTime_1 stamps it. When the station has no unprinted record, the subquery
            // yields NULL and nothing changes.
            int count = 0;
            try
            {
                string sqlSql = @" update tb_Punch_Code_Record_DoorSill_214 set ToVisual=0 ,FinishTime=(select getdate()) where id =(SELECT top 1 ID
                                FROM tb_Punch_Code_Record_DoorSill_214 r WITH(NOLOCK)
                                WHERE  r.StationId = @StationId and isNull(r.PrintTime,'')=''
                                order by r.CreateTime desc)";
                count = DBUtility.SqlHelper.ExecuteNonQuery(DBUtility.SqlHelper.SqlConnString, CommandType.Text, sqlSql, Param("@StationId", stationId));
            }
            catch(Exception ex)
            {
                MESClassLibrary.BLL.Log.LogErrBLL.AddInfo(ex.ToString(), System.Reflection.MethodInfo.GetCurrentMethod());
            }
            return count;
        }

        /// <summary>
        /// 是否已被扫描
        /// </summary>
        /// <param name="barcode"></param>
        /// <returns></returns>
        public static bool HaveScan_1(string barcode)
        {
            // Same prefix rules as HaveScan, with the door-sill record table in place of
            // tb_Punch_Code_Record. The tb_StockIn ZcCode branch is shared with HaveScan, so one
            // SaveZcCode marks a qualifying "22" code as scanned for both.
            bool flag = false;
            try
            {
                string strSql = "";
                if (barcode.Substring(0, 2) != "22")
                {
                    strSql = "\r\n" +
                             "                                          select *\r\n" +
                             "                                          from tb_Punch_Code_Record_DoorSill_214 \r\n" +
                             "                                          where barcode = @Barcode\r\n" +
                             "                                ";
                }
                else
                {
                    if (barcode.Substring(0, 10) == "2200000057" || barcode.Substring(0, 10) == "2200000058")
                    {
                        strSql = "\r\n" +
                                       "                                          select *\r\n" +
                                       "                                          from tb_Punch_Code_Record_DoorSill_214 \r\n" +
                                       "                                          where barcode = @Barcode\r\n" +
                                       "                                ";
                    }
                    else 
                    {
                        strSql = " select * from tb_StockIn where barcode = @Barcode and ZcCode is not null";
                    }
                }
                DataTable dt = ProScreenFunc.GetResDataTable(strSql, Param("@Barcode", barcode));
                if (dt != null && dt.Rows.Count > 0)
                {
                    flag = true;
                }
                return flag;
            }
            catch (Exception ex)
            {
                LogHelper.WriteErrLogBase(ex.ToString(), System.Reflection.MethodInfo.GetCurrentMethod().Name);

                return flag;
            }
        }

        /// <summary>
        /// 取得其他件料号
        /// </summary>
        /// <param name="stationId"></param>
        /// <param name="productID1"></param>
        /// <returns></returns>
        public static OtherPart HaveOtherPart_1(string stationId, string productID1)
        {
            // Like HaveOtherPart but keyed directly by StationID, and it also reads the
            // quantities. Columns 9, 10 and 11 again land in the properties numbered 6, 7 and 8.
            // Nothing is preset here, so every property stays null when no pairing matches.
            OtherPart otherPart = new OtherPart();
            try
            {
                string strSql = "\r\n" +
                                "                                select top 1 [ProductID3]\r\n" +
                                "                                        ,Qty3\r\n" +
                                "\t\t                                ,[ProductID4]\r\n" +
                                "                                        ,Qty4\r\n" +
                                "\t\t                                ,[ProductID5]\r\n" +
                                "                                        ,Qty5\r\n" +
                                "                                        ,[ProductID9]\r\n" +
                                "                                        ,Qty9\r\n" +
                                "\t\t                                ,[ProductID10]\r\n" +
                                "                                        ,Qty10\r\n" +
                                "\t\t                                ,[ProductID11]\r\n" +
                                "                                        ,Qty11\r\n" +
                                "                                from tb_PunchAndStation\r\n" +
                                "                                where StationID = @StationID\r\n" +
                                "                                and ProductID1 = @ProductID1\r\n" +
                                "                                order by CreateTine desc\r\n" +
                                "                            ";
                DataTable dt = ProScreenFunc.GetResDataTable(strSql, Param("@StationID", stationId), Param("@ProductID1", productID1));
                if (dt != null && dt.Rows.Count > 0)
                {
                    otherPart.productID3 = dt.Rows[0]["ProductID3"].ToString();
                    otherPart.productID4 = dt.Rows[0]["ProductID4"].ToString();
                    otherPart.productID5 = dt.Rows[0]["ProductID5"].ToString();
                    otherPart.productID6 = dt.Rows[0]["ProductID9"].ToString();
                    otherPart.productID7 = dt.Rows[0]["ProductID10"].ToString();
                    otherPart.productID8 = dt.Rows[0]["ProductID11"].ToString();
                    otherPart.qty3=dt.Rows[0]["Qty3"].ToString();
                    otherPart.qty4=dt.Rows[0]["Qty4"].ToString();
                    otherPart.qty5=dt.Rows[0]["Qty5"].ToString();
                    otherPart.qty6=dt.Rows[0]["Qty9"].ToString();
                    otherPart.qty7=dt.Rows[0]["Qty10"].ToString();
                    otherPart.qty8=dt.Rows[0]["Qty11"].ToString();
                }
                return otherPart;
            }
            catch (Exception ex)
            {
                LogHelper.WriteErrLogBase(ex.ToString(), System.Reflection.MethodInfo.GetCurrentMethod().Name);

                return otherPart;
            }
        }

        /// <summary>
        /// 取的条码是否已被使用
        /// </summary>
        /// <param name="barCode"></param>
        /// <param name="columeName"></param>
        /// <returns></returns>
        public static bool IsUsing(string barCode, string columeName)
        {
            // True when any door-sill record holds barCode anywhere inside the named column.
            // columeName is placed into the SQL as given and must be a column of
            // tb_Punch_Code_Record_DoorSill_214. The test is a substring match: barCode "123"
            // matches a stored "A1234".
            bool flag = false;
            try
            {
                string strSql = @"select ID from tb_Punch_Code_Record_DoorSill_214 WITH(NOLOCK) 
                            where " + columeName + " like @BarCode";
                DataTable dt = ProScreenFunc.GetResDataTable(strSql, Param("@BarCode", "%" + barCode + "%"));
                if(dt!=null && dt.Rows.Count>0)
                {
                    flag = true;
                }
            }
            catch(Exception ex)
            {
                LogHelper.WriteErrLogBase(ex.ToString(), System.Reflection.MethodInfo.GetCurrentMethod().Name);
            }
            return flag;
        }

        public static int SavePartAndProduct_1(string barcode, string BcpID, string ZcID, string OrderNo, string WorkClass, string planID, string SerialNo,
                                                string barCode1, string barCode2, string barCode3, string barCode4, string barCode5, string barCode6, string stationId, int isIndia)
        {
            // Inserts a door-sill record with serial, six component barcodes and station. isIndia
            // goes into the text as a number, and unlike SavePartAndProduct_New there is no
            // station description column.
            int res = 0;
            try
            {
                string strSql = " \r\n" +
                                "                                INSERT INTO [dbo].[tb_Punch_Code_Record_DoorSill_214]\r\n" +
                                "                                                   ([ID]\r\n" +
                                "                                                   ,[barcode]\r\n" +
                                "                                                   ,[BcpID]\r\n" +
                                "                                                   ,[ZcID]\r\n" +
                                "                                                   ,[OrderNo]\r\n" +
                                "                                                   ,[WorkClass]\r\n" +
                                "                                                   ,[CreateTime], PlanID,SerialNo\r\n" +
                                "                                                    ,barCode1,barCode2,barCode3\r\n" +
                                "                                                    ,barCode4,barCode5,barCode6,StationId,IsIndia)\r\n" +
                                "                                             VALUES\r\n" +
                                "                                                   ((select newid())\r\n" +
                                "                                                   ,@Barcode\r\n" +
                                "                                                   ,@BcpID\r\n" +
                                "                                                   ,@ZcID\r\n" +
                                "                                                   ,@OrderNo\r\n" +
                                "                                                   ,@WorkClass\r\n" +
                                "                                                   ,(select getdate()), @PlanID,@SerialNo\r\n" +
                                "                                                    ,@BarCode1,@BarCode2,@BarCode3\r\n" +
                                "                                                    ,@BarCode4,@BarCode5,@BarCode6,@StationId," + isIndia.ToString() + ")\r\n" +
                                "                            ";
                res = DBUtility.SqlHelper.ExecuteNonQuery(DBUtility.SqlHelper.SqlConnString, CommandType.Text, strSql,
                    Param("@Barcode", barcode), Param("@BcpID", BcpID), Param("@ZcID", ZcID), Param("@OrderNo", OrderNo),
                    Param("@WorkClass", WorkClass), Param("@PlanID", planID), Param("@SerialNo", SerialNo),
                    Param("@BarCode1", barCode1), Param("@BarCode2", barCode2), Param("@BarCode3", barCode3),
                    Param("@BarCode4", barCode4), Param("@BarCode5", barCode5), Param("@BarCode6", barCode6),
                    Param("@StationId", stationId));

                return res;
            }
            catch (Exception ex)
            {
                LogHelper.WriteErrLogBase(ex.ToString(), System.Reflection.MethodInfo.GetCurrentMethod().Name);

                return res;
            }
        }

        public static string SearchIdByBarCode_1(string barCode)
        {
            // Returns the ID of the newest door-sill record for the barcode, the key
            // UpdatePrintTime_1 takes, or "".
            string id = "";
            try
            {
                string strSql = @"
                                select top 1 ID from tb_Punch_Code_Record_DoorSill_214
                                         where barcode =@BarCode
order by CreateTime desc
                            ";
                DataTable dt = DBUtility.SqlHelper.GetDataDateTable(DBUtility.SqlHelper.SqlConnString, CommandType.Text, strSql, Param("@BarCode", barCode));
                if (dt != null && dt.Rows.Count > 0)
                {
                    id = dt.Rows[0]["ID"].ToString();
                }
            }
            catch (Exception ex)
            {
                LogHelper.WriteErrLogBase(ex.ToString(), System.Reflection.MethodInfo.GetCurrentMethod().Name);
            }
            return id;
        }

        public static int UpdatePrintTime_1(string ID)
        {
            // Stamps PrintTime on a door-sill record, which removes it from HavePrint_1 and from
            // the rows UpdateVisualFlag can select.
            int count = 0;
            try
            {
                string sqlSql = @"
                                update tb_Punch_Code_Record_DoorSill_214
                                               set PrintTime=(select getdate())
                                         where ID=@ID
                            ";
                count = DBUtility.SqlHelper.ExecuteNonQuery(DBUtility.SqlHelper.SqlConnString, CommandType.Text, sqlSql, Param("@ID", ID));
            }
            catch (Exception ex)
            {
                LogHelper.WriteErrLogBase(ex.ToString(), System.Reflection.MethodInfo.GetCurrentMethod().Name);
            }
            return count;
        }

        public static DataTable GetProScreenByPlanID_1(string planId)
        {
            // Loads a tb_Plan_Punch_214 plan by ID with one row per pairing of its product. Des
            // here comes from tb_Product, since no station table is joined.
            DataTable dt = new DataTable();
            try
            {
                string strSql = @"
                                select a.ID, b.[Des], a.OrderNo, a.PartNo,b.ProductName,a.OrderCount,a.CompleteCount,a.BadCount, c.ProductID1, c.ProductID2
                                    from tb_Plan_Punch_214 a
                                    left join tb_Product b
                                    on a.PartNo = b.PartNo
                                    left join tb_PunchAndStation c
                                    on b.ProductID = c.ProductID1
                                    where a.ID = @ID
                            ";
                dt = GetResDataTable(strSql, Param("@ID", planId));
                return dt;
            }
            catch (Exception ex)
            {
                LogHelper.WriteErrLogBase(ex.ToString(), System.Reflection.MethodInfo.GetCurrentMethod().Name);
                return dt;
            }
        }

        public static string SerialNo_1(string partNo, string batch)
        {
            // Door-sill version of SerialNo: the newest SerialNo with the partNo.batch prefix. It
            // also rethrows after logging.
            string no = "";
            try
            {
                string prefix = partNo + "." + batch;
                string strSql = "select top 1 SerialNo from tb_Punch_Code_Record_DoorSill_214 where SerialNo like @SerialNo order by CreateTime desc";
                object obj1 = DBUtility.SqlHelper.ExecuteScalar(DBUtility.SqlHelper.SqlConnString, CommandType.Text, strSql, Param("@SerialNo", prefix + "%"));
                if (obj1 != null)
                {
                    no = obj1.ToString();
                }
            }
            catch (Exception ex)
            {
                LogHelper.WriteErrLogBase(ex.ToString(), System.Reflection.MethodInfo.GetCurrentMethod().Name);
                throw ex;
            }
            return no;
        }

        public static bool CheckPlanCompleted_1(string Id)
        {
            // True when IsFinish on the 214 plan reads "3". Unknown IDs and errors give false.
            bool flag = false;
            try
            {
                string strSql = "\r\n" +
                                 " select IsFinish from tb_Plan_Punch_214 where ID = @ID\r\n" +
                                "                            ";
                object obj = DBUtility.SqlHelper.ExecuteScalar(DBUtility.SqlHelper.SqlConnString, CommandType.Text, strSql, Param("@ID", Id));
                if (obj != null)
                {
                    string res = obj.ToString();
                    if (res == "3")
                    {
                        flag = true;
                    }
                    else
                    {
                        flag = false;
                    }
                }

                return flag;
            }
            catch (Exception ex)
            {
                LogHelper.WriteErrLogBase(ex.ToString(), System.Reflection.MethodInfo.GetCurrentMethod().Name);

                return flag;
            }
        }

        /// <summary>
        /// 取得完成数
        /// </summary>
        /// <param name="Id"></param>
        /// <returns></returns>
        public static string GetCompleteCount_1(string Id)
        {
            // Reads CompleteCount as text from the 214 plan table with NOLOCK. It returns "0" for
            // an unknown ID or on error.
            string count = "0";
            try
            {
                string strSql = "\r\n" +
                                    "                                    select CompleteCount\r\n" +
                                    "                                    from tb_Plan_Punch_214 WITH(NOLOCK)\r\n" +
                                    "                                    where ID = @ID\r\n" +
                                    "                            ";

                object obj = DBUtility.SqlHelper.ExecuteScalar(DBUtility.SqlHelper.SqlConnString, CommandType.Text, strSql, Param("@ID", Id));
                if (obj != null)
                {
                    count = obj.ToString();
                }
            }
            catch (Exception ex)
            {
                LogHelper.WriteErrLogBase(ex.ToString(), System.Reflection.MethodInfo.GetCurrentMethod().Name);
            }
            return count;
        }

        public static int AddCompleteCountAndFinish_1(string Id)
        {
            // Same increment-then-close sequence as AddCompleteCountAndFinish, on
            // tb_Plan_Punch_214: IsFinish becomes 3 once CompleteCount >= OrderCount, with no
            // transaction around the steps.
            int res = 0;
            try
            {
                string strSql = " update tb_Plan_Punch_214 set CompleteCount = CompleteCount + 1 where ID = @ID ";

                res = DBUtility.SqlHelper.ExecuteNonQuery(DBUtility.SqlHelper.SqlConnString, CommandType.Text, strSql, Param("@ID", Id));

                string strSqlC = @" select OrderCount,CompleteCount from  tb_Plan_Punch_214  where ID = @ID ";
                DataTable dt = DBUtility.SqlHelper.GetDataDateTable(DBUtility.SqlHelper.SqlConnString, CommandType.Text, strSqlC, Param("@ID", Id));
                if (dt != null && dt.Rows.Count > 0)
                {
                    if (int.Parse(dt.Rows[0]["CompleteCount"].ToString()) >= int.Parse(dt.Rows[0]["OrderCount"].ToString()))
                    {
                        string strSql1 = @" update tb_Plan_Punch_214 set IsFinish = 3 where ID = @ID ";
                        res = DBUtility.SqlHelper.ExecuteNonQuery(DBUtility.SqlHelper.SqlConnString, CommandType.Text, strSql1, Param("@ID", Id));
                    }
                }

                return res;
            }
            catch (Exception ex)
            {
                LogHelper.WriteErrLogBase(ex.ToString(), System.Reflection.MethodInfo.GetCurrentMethod().Name);

                return res;
            }
        }

        public static DataTable GetZp(string barcode)
        {
            // Returns the newest door-sill record row for the barcode, or an empty table when
            // there is none.
            DataTable dt = new DataTable();
            try
            {
                string strSql = "\r\n" +
                                "                                select top 1 * from tb_Punch_Code_Record_DoorSill_214 WITH (NOLOCK) \r\n" +
                                "                                where barcode = @Barcode order by CreateTime desc\r\n" +
                                "                            ";
                dt = DBUtility.SqlHelper.GetDataDateTable(DBUtility.SqlHelper.SqlConnString, CommandType.Text, strSql, Param("@Barcode", barcode));
            }
            catch (Exception ex)
            {
                LogHelper.WriteErrLogBase(ex.ToString(), System.Reflection.MethodInfo.GetCurrentMethod().Name);
            }
            return dt;
        }

        public static int UpdateFlag(string barCode,int flag)
        {
            // Sets Flag on every door-sill record of the barcode, not only the newest, and returns
            // how many rows changed. flag goes into the text as a number.
            int count=0;
            try
            {
                string strSql = "update tb_Punch_Code_Record_DoorSill_214 set Flag=" + flag.ToString() + " where barcode=@BarCode";
                count = DBUtility.SqlHelper.ExecuteNonQuery(DBUtility.SqlHelper.SqlConnString, CommandType.Text, strSql, Param("@BarCode", barCode));
            }
            catch (Exception ex)
            {
                LogHelper.WriteErrLogBase(ex.ToString(), System.Reflection.MethodInfo.GetCurrentMethod().Name);
            }
            return count;
        }

        public static int AddBadCount_1(string ID)
        {
            // Moves one piece from complete to bad in a single statement, so the two counts change
            // together. Example: CompleteCount 10 and BadCount 0 become 9 and 1. IsFinish is left
            // alone, so a plan AddCompleteCountAndFinish_1 already closed stays closed.
            int res = 0;
            try
            {
                string strSql = " update tb_Plan_Punch_214 set BadCount = BadCount + 1,CompleteCount = CompleteCount - 1 where ID = @ID ";

                res = DBUtility.SqlHelper.ExecuteNonQuery(DBUtility.SqlHelper.SqlConnString, CommandType.Text, strSql, Param("@ID", ID));

                return res;
            }
            catch (Exception ex)
            {
                LogHelper.WriteErrLogBase(ex.ToString(), System.Reflection.MethodInfo.GetCurrentMethod().Name);

                return res;
            }
        }

        public static int VisualReset_1(string stationId)
        {
            // Door-sill version of VisualRetest, keyed by StationId: the newest record at the
            // station with ToVisual 0 whose product is listed in tb_SpecialVisual gets ToVisual 1
            // and PrintTime NULL. TOP 1 in the subquery means only that one ID is updated, even
            // when the joins repeat it.
            int count = 0;
            try
            {
                string strSql = @"UPDATE tb_Punch_Code_Record_DoorSill_214 SET ToVisual=1 ,PrintTime = NULL
                                WHERE id=(
                                SELECT TOP 1  r.ID
                                FROM dbo.tb_SpecialVisual LEFT OUTER JOIN
                                dbo.tb_Product ON dbo.tb_SpecialVisual.SpecialPartNo = dbo.tb_Product.PartNo RIGHT OUTER JOIN
                                dbo.tb_Punch_Code_Record_DoorSill_214 AS r ON dbo.tb_Product.ProductID = r.ZcID LEFT OUTER JOIN
                                dbo.tb_PunchAndStation AS p ON r.ZcID = p.ProductID1 
			                    WHERE dbo.tb_SpecialVisual.SpecialPartNo IS NOT NULL
			                    AND  r.ToVisual=0
                                AND r.StationId=@StationId
						        ORDER by r.CreateTime DESC)";
                count = DBUtility.SqlHelper.ExecuteNonQuery(DBUtility.SqlHelper.SqlConnString, CommandType.Text, strSql, Param("@StationId", stationId));
                return count;
            }
            catch (Exception ex)
            {
                MESClassLibrary.BLL.Log.LogErrBLL.AddInfo(ex.ToString(), System.Reflection.MethodInfo.GetCurrentMethod());
                return count;
            }
        }

        public static bool CheckPartAndProduct_1(string pid1, string pid2,string stationId)
        {
            // Pairing check limited to one station: all three values must match a single
            // tb_PunchAndStation row.
            bool flag = false;
            try
            {
                string strSql = " select * from tb_PunchAndStation where ProductID1 = @ProductID1 and ProductID2 = @ProductID2 and StationID=@StationID ";
                DataTable dt = ProScreenFunc.GetResDataTable(strSql, Param("@ProductID1", pid1), Param("@ProductID2", pid2), Param("@StationID", stationId));
                if (dt != null && dt.Rows.Count > 0)
                {
                    flag = true;
                }
                else
                {
                    flag = false;
                }

                return flag;
            }
            catch (Exception ex)
            {
                LogHelper.WriteErrLogBase(ex.ToString(), System.Reflection.MethodInfo.GetCurrentMethod().Name);

                return flag;
            }
        }
        #region  供应商料码
        public static int UpdateSignal(int isHigh, int state, int isFinish)
        {
            // The update has no WHERE, so all three integers, placed directly in the text, are
            // written to every row of tb_Signal. VisualState and GetSignal read the values back.
            int count = 0;
            try
            {
                string strSql = "update tb_Signal set IsHigh="+isHigh.ToString()+", State="+state.ToString()+",IsFinish="+isFinish.ToString();
                count = DBUtility.SqlHelper.ExecuteNonQuery(DBUtility.SqlHelper.SqlConnString, CommandType.Text, strSql);
            }
            catch(Exception ex)
            {
                MESClassLibrary.BLL.Log.LogErrBLL.AddInfo(ex.ToString(), System.Reflection.MethodInfo.GetCurrentMethod());
            }
            return count;
        }

        public static int UpdateWriteDone()
        {
            // Sets IsFinish to 2 on every tb_Signal row.
            int count = 0;
            try
            {
                string strSql = "update tb_Signal set IsFinish=2";
                count = DBUtility.SqlHelper.ExecuteNonQuery(DBUtility.SqlHelper.SqlConnString, CommandType.Text, strSql);
            }
            catch (Exception ex)
            {
                MESClassLibrary.BLL.Log.LogErrBLL.AddInfo(ex.ToString(), System.Reflection.MethodInfo.GetCurrentMethod());
            }
            return count;
        }

        public static int VisualState()
        {
            // Reads State from the first tb_Signal row. A NULL State becomes an empty string that
            // Convert.ToInt32 rejects, so the catch leaves 0, the same result as an empty table.
            int state = 0;
            try
            {
                string strSql = "select State  from tb_Signal";
                DataTable dt = DBUtility.SqlHelper.GetDataDateTable(DBUtility.SqlHelper.SqlConnString, CommandType.Text, strSql);
                    if (dt != null && dt.Rows.Count > 0)
                    {
                        state = Convert.ToInt32(dt.Rows[0]["State"].ToString());
                    }
            }
            catch (Exception ex)
            {
                MESClassLibrary.BLL.Log.LogErrBLL.AddInfo(ex.ToString(), System.Reflection.MethodInfo.GetCurrentMethod());
            }
            return state;
        }

        public static DataTable GetSignal()
        {
            // Returns IsHigh, State and IsFinish of all tb_Signal rows with NOLOCK, or null on
            // error.
            DataTable dt = null;
            try
            {
                string strSql = "select IsHigh,State,IsFinish from tb_Signal with(NOLOCK)";
                dt = DBUtility.SqlHelper.GetDataDateTable(DBUtility.SqlHelper.SqlConnString, CommandType.Text, strSql);
            }
            catch (Exception ex)
            {
                MESClassLibrary.BLL.Log.LogErrBLL.AddInfo(ex.ToString(), System.Reflection.MethodInfo.GetCurrentMethod());
            }
            return dt;
        }
        #endregion
        #endregion
        #endregion

        #region 拉铆钉机
        /// <summary>
        /// 检查机器编号
        /// </summary>
        /// <param name="deviceNo"></param>
        /// <param name="stationId"></param>
        /// <returns></returns>
        public static bool CheckDeviceNo(string deviceNo,string stationId)
        {
            // True when a pairing row ties this device number to this station.
            bool flag = false;
            try
            {
                string strSql = "select ID from tb_PunchAndStation where DeviceNo=@DeviceNo and StationID=@StationID";
                DataTable dt = DBUtility.SqlHelper.GetDataDateTable(DBUtility.SqlHelper.SqlConnString, CommandType.Text, strSql, Param("@DeviceNo", deviceNo), Param("@StationID", stationId));
                if (dt!=null && dt.Rows.Count>0)
                {
                    flag = true;
                }
            }
            catch (Exception ex)
            {
                LogHelper.WriteErrLogBase(ex.ToString(), System.Reflection.MethodInfo.GetCurrentMethod().Name);
            }
            return flag;
        }

        /// <summary>
        /// 取的已装配的数量
        /// </summary>
        /// <param name="orderNo"></param>
        /// <param name="zcPartNo"></param>
        /// <returns></returns>
        public static string SumByPartNo(string orderNo,string zcPartNo)
        {
            // Counts, as text, the records of the order whose ZcID product has this part number.
            // The WHERE on tb_Product drops unmatched records from the left join. It returns "0"
            // by default and on error.
            string str = "0";
            try
            {
                string strSql = @"SELECT Count(ID) as sum
                                FROM dbo.tb_Punch_Code_Record LEFT OUTER JOIN
                                dbo.tb_Product ON dbo.tb_Punch_Code_Record.ZcID = dbo.tb_Product.ProductID
                                where dbo.tb_Punch_Code_Record.OrderNo=@OrderNo and dbo.tb_Product.PartNo =@PartNo";
                DataTable dt = DBUtility.SqlHelper.GetDataDateTable(DBUtility.SqlHelper.SqlConnString, CommandType.Text, strSql, Param("@OrderNo", orderNo), Param("@PartNo", zcPartNo));
                if (dt!=null && dt.Rows.Count>0)
                {
                    str = dt.Rows[0]["sum"].ToString();
                }
            }
            catch (Exception ex)
            {
                MESClassLibrary.BLL.Log.LogErrBLL.AddInfo(ex.ToString(), System.Reflection.MethodInfo.GetCurrentMethod());
            }
            return str;
        }

        /// <summary>
        /// 取的计划数
        /// </summary>
        /// <param name="orderNo"></param>
        /// <param name="zcPartNo"></param>
        /// <returns></returns>
        public static string PlanCountByPartNo(string orderNo, string zcPartNo)
        {
            // Returns the OrderCount of the first plan line with this order and part number, as
            // text. With several lines only the first one returned is used, and "0" comes back
            // when there are none.
            string str = "0";
            try
            {
                string strSql = @"SELECT dbo.tb_Plan_Punch.OrderCount
                                FROM dbo.tb_Plan_Punch INNER JOIN
                                dbo.tb_Product ON dbo.tb_Plan_Punch.PartNo = dbo.tb_Product.PartNo
                                where tb_Plan_Punch.OrderNo=@OrderNo and dbo.tb_Product.PartNo =@PartNo";
                DataTable dt = DBUtility.SqlHelper.GetDataDateTable(DBUtility.SqlHelper.SqlConnString, CommandType.Text, strSql, Param("@OrderNo", orderNo), Param("@PartNo", zcPartNo));
                if (dt != null && dt.Rows.Count > 0)
                {
                    str = dt.Rows[0]["OrderCount"].ToString();
                }
            }
            catch(Exception ex)
            {
                MESClassLibrary.BLL.Log.LogErrBLL.AddInfo(ex.ToString(), System.Reflection.MethodInfo.GetCurrentMethod());
            }
            return str;
        }

        public static DataTable ZcPartNo(string partNo2)
        {
            // Given the part number of a ProductID2 product, lists the part numbers and names of
            // every ProductID1 it is paired with, at any station. An unpaired part gives an empty
            // table and an error gives null.
            DataTable dt = null;
            try
            {
                string strSql = @"SELECT p1.PartNo,p1.ProductName
                                FROM dbo.tb_Product AS p2 RIGHT OUTER JOIN
                                dbo.tb_PunchAndStation ON p2.ProductID = dbo.tb_PunchAndStation.ProductID2 LEFT OUTER JOIN
                                dbo.tb_Product AS p1 ON dbo.tb_PunchAndStation.ProductID1 = p1.ProductID
                                where p2.PartNo=@PartNo";
                    dt = DBUtility.SqlHelper.GetDataDateTable(DBUtility.SqlHelper.SqlConnString, CommandType.Text, strSql, Param("@PartNo", partNo2));

            }
            catch (Exception ex)
            {
                MESClassLibrary.BLL.Log.LogErrBLL.AddInfo(ex.ToString(), System.Reflection.MethodInfo.GetCurrentMethod());
            }
            return dt;
        }

        /// <summary>
        /// 判断是否已绑定机器 第二个料号
        /// </summary>
        /// <returns></returns>
        public static bool IsCheck(string deviceNo,string partNo2)
        {
            // True when a pairing row with this device number has a ProductID2 whose part number
            // matches.
            bool flag = false;
            try
            {
                string strSql = @"SELECT ID
                                FROM dbo.tb_PunchAndStation LEFT OUTER JOIN
                                dbo.tb_Product AS p1 ON dbo.tb_PunchAndStation.ProductID2 = p1.ProductID
                                where p1.PartNo=@PartNo and  dbo.tb_PunchAndStation.DeviceNo=@DeviceNo";
                DataTable dt = DBUtility.SqlHelper.GetDataDateTable(DBUtility.SqlHelper.SqlConnString, CommandType.Text, strSql, Param("@PartNo", partNo2), Param("@DeviceNo", deviceNo));
                if (dt!=null && dt.Rows.Count>0)
                {
                    flag = true;
                }
            }
            catch(Exception ex)
            {
                MESClassLibrary.BLL.Log.LogErrBLL.AddInfo(ex.ToString(), System.Reflection.MethodInfo.GetCurrentMethod());
            }
            return flag;
        }

        /// <summary>
        /// 保存记录
        /// </summary>
        /// <param name="md"></param>
        /// <returns></returns>
        public static int AddAssembly(Assembly1 md)
        {
            // Inserts a tb_Assembly_254 row from an Assembly1 model using typed parameters rather
            // than Param, so null properties are not turned into empty strings here. Values are
            // assigned to the twelve parameters by array position, so adding a column means
            // changing the SQL text, the array and the assignments in step.
            int count = 0;
            try
            {
                string strSql = @"insert into tb_Assembly_254 (ID,PartNo,PartName,BatchNo,Color,PartType,TapeBatchNo,Validity,ValidityDate,Des,Flag,BarCode) values
                                (@ID,@PartNo,@PartName,@BatchNo,@Color,@PartType,@TapeBatchNo,@Validity,@ValidityDate,@Des,@Flag,@BarCode)";
                SqlParameter[] param = {
                    new SqlParameter("@ID",SqlDbType.VarChar)
                    ,new SqlParameter("@PartNo",SqlDbType.VarChar)
                    ,new SqlParameter("@PartName",SqlDbType.VarChar)
                    ,new SqlParameter("@BatchNo",SqlDbType.VarChar)
                    ,new SqlParameter("@Color",SqlDbType.VarChar)
                    ,new SqlParameter("@PartType",SqlDbType.VarChar)
                    ,new SqlParameter("@TapeBatchNo",SqlDbType.VarChar)
                    ,new SqlParameter("@Validity",SqlDbType.VarChar)
                    ,new SqlParameter("@ValidityDate",SqlDbType.VarChar)
                    ,new SqlParameter("@Des",SqlDbType.VarChar)
                    ,new SqlParameter("@Flag",SqlDbType.Int)
                    ,new SqlParameter("@BarCode",SqlDbType.VarChar)
                };
                param[0].Value = md.ID;
                param[1].Value = md.PartNo;
                param[2].Value = md.PartName;
                param[3].Value = md.BatchNo;
                param[4].Value = md.Color;
                param[5].Value = md.PartType;
                param[6].Value = md.TapeBatchNo;
                param[7].Value = md.Validity;
                param[8].Value = md.ValidityDate;
                param[9].Value = md.Des;
                param[10].Value = md.Flag;
                param[11].Value = md.BarCode;
                count = DBUtility.SqlHelper.ExecuteNonQuery(DBUtility.SqlHelper.SqlConnString, CommandType.Text, strSql, param);
            }
            catch (Exception ex)
            {
                MESClassLibrary.BLL.Log.LogErrBLL.AddInfo(ex.ToString(), System.Reflection.MethodInfo.GetCurrentMethod());
            }
            return count;
        }

        /// <summary>
        /// 更新
        /// </summary>
        /// <param name="md"></param>
        /// <returns></returns>
        public static int UpdateAssembly(Assembly1 md)
        {
            // Sets PrintTime on every tb_Assembly_254 row with the barcode, not only the newest,
            // and returns how many changed.
            int count = 0;
            try
            {
                string strSql = @"update tb_Assembly_254 set PrintTime=@PrintTime where BarCode=@BarCode";
                SqlParameter[] param = { new SqlParameter("@PrintTime",SqlDbType.DateTime)
                                        ,new SqlParameter("@BarCode",SqlDbType.VarChar)
                };
                param[0].Value = md.PrintTime;
                param[1].Value = md.BarCode;
                count = DBUtility.SqlHelper.ExecuteNonQuery(DBUtility.SqlHelper.SqlConnString, CommandType.Text, strSql,param);
            }
            catch (Exception ex)
            {
                MESClassLibrary.BLL.Log.LogErrBLL.AddInfo(ex.ToString(), System.Reflection.MethodInfo.GetCurrentMethod());
            }
            return count;
        }

        /// <summary>
        /// 最近的序列号
        /// </summary>
        /// <returns></returns>
        public static string LastNo(string partNo)
        {
            // Returns the PartNo of the newest Flag 0 row whose PartNo starts with the given text,
            // or "". Example: partNo "P100" searches LIKE 'P100%', so a stored "P1001" also
            // matches.
            string no = "";
            try
            {
                string strSql = "select top 1 PartNo from tb_Assembly_254 where PartNo like @PartNo and Flag=0 order by CreateTime desc";
                DataTable dt = DBUtility.SqlHelper.GetDataDateTable(DBUtility.SqlHelper.SqlConnString, CommandType.Text, strSql, Param("@PartNo", partNo + "%"));
                if (dt!=null && dt.Rows.Count>0)
                {
                    no = dt.Rows[0]["PartNo"].ToString();
                }
            }
            catch (Exception ex)
            {
                MESClassLibrary.BLL.Log.LogErrBLL.AddInfo(ex.ToString(), System.Reflection.MethodInfo.GetCurrentMethod());
            }
            return no;
        }

        /// <summary>
        /// 取的条码的信息
        /// </summary>
        /// <param name="barCode"></param>
        /// <returns></returns>
        public static DataTable AssemblyInfo(string barCode)
        {
            // Returns the newest tb_Assembly_254 row for the barcode, or null on error.
            DataTable dt = null;
            try
            {
                string strSql = "select top 1 * from tb_Assembly_254 where BarCode=@BarCode order by CreateTime desc";
                dt = DBUtility.SqlHelper.GetDataDateTable(DBUtility.SqlHelper.SqlConnString, CommandType.Text, strSql, Param("@BarCode", barCode));

            }
            catch (Exception ex)
            {
                MESClassLibrary.BLL.Log.LogErrBLL.AddInfo(ex.ToString(), System.Reflection.MethodInfo.GetCurrentMethod());
            }
            return dt;
        }
        #endregion

        #region 混编笑声

        /// <summary>
        /// 取得特殊处理的料号清单 以及转产料
        /// </summary>
        /// <returns></returns>
        public static string[] GetSpecialHybrid()
        {
            // Same loading pattern as GetSpecialStockNo over tb_SpecialHybrid. It returns a single
            // empty entry when the table is empty or the query fails.
            string[] strArr = new string[] { "" };
            try
            {
                string strSql = " select SpecialPartNo from tb_SpecialHybrid ";
                DataTable dt = ProScreenFunc.GetResDataTable(strSql);
                if (dt != null && dt.Rows.Count > 0)
                {
                    strArr = new string[dt.Rows.Count];
                    for (int i = 0; i < dt.Rows.Count; i++)
                    {
                        strArr[i] = dt.Rows[i][0].ToString().Trim();
                    }
                }
            }
            catch (Exception ex)
            {
                LogHelper.WriteErrLogBase(ex.ToString(), System.Reflection.MethodInfo.GetCurrentMethod().Name);
            }
            return strArr;
        }

        /// <summary>
        /// 取得料号
        /// </summary>
        /// <param name="productId2"></param>
        /// <param name="stationId"></param>
        /// <returns></returns>
        public static DataTable GetProductInfo1(string productId2,string stationId)
        {
            // Lists the ProductID1 products paired with productId2 at one StationID, with part
            // number, IsHigh and name. This is GetZCPartInfo keyed by station ID instead of
            // station number.
            DataTable dt = null;
            try
            {
                string strSql = @"SELECT dbo.tb_Product.PartNo, dbo.tb_PunchAndStation.ProductID1, dbo.tb_Product.IsHigh, dbo.tb_Product.ProductName
                                FROM   dbo.tb_PunchAndStation LEFT OUTER JOIN
                                dbo.tb_Product ON dbo.tb_PunchAndStation.ProductID1 = dbo.tb_Product.ProductID where tb_PunchAndStation.ProductID2=@ProductID2 and tb_PunchAndStation.StationID=@StationID";
                dt = DBUtility.SqlHelper.GetDataDateTable(DBUtility.SqlHelper.SqlConnString, CommandType.Text, strSql, Param("@ProductID2", productId2), Param("@StationID", stationId));
            }
            catch (Exception ex)
            {
                LogHelper.WriteErrLogBase(ex.ToString(), System.Reflection.MethodInfo.GetCurrentMethod().Name);
            }
            return dt;
        }
        #endregion

        #region 取的转产料号
        public static string StockZcCode(string barCode)
        {
            // Reads ZcCode, trimmed, from the first tb_StockIn row for the barcode; a NULL ZcCode
            // reads as "". The barcode is used as given, so a dotted code must first go through
            // UniteBarCodeToOne to match the row SaveZcCode updated.
            string zcPartNo = "";
            try
            {
                string sqlSql = "select [ZcCode] from [tb_StockIn] where [barcode]=@BarCode";
                DataTable data = ProScreenFunc.GetResDataTable(sqlSql, Param("@BarCode", barCode));
                if (data!=null && data.Rows.Count>0)
                {
                    zcPartNo = data.Rows[0][0].ToString().Trim();
                }
            }
            catch(Exception ex)
            {
                LogHelper.WriteErrLogBase(ex.ToString(), System.Reflection.MethodInfo.GetCurrentMethod().Name);
            }
            return zcPartNo;
        }
        #endregion
        #region 上传WMS
        public static int SaveToWmsRecord(string barCode)
        {
            // Inserts a marker row for the barcode. There is no duplicate check, so IsToWms is how
            // a caller finds out whether one already exists.
            int count = 0;
            try
            {
                string sqlSql = @"
                                insert into tb_ToWmsRecord(BarCode) values(@BarCode)
                            ";
                count = DBUtility.SqlHelper.ExecuteNonQuery(DBUtility.SqlHelper.SqlConnString, CommandType.Text, sqlSql, Param("@BarCode", barCode));
            }
            catch(Exception ex)
            {
                LogHelper.WriteErrLogBase(ex.ToString(), System.Reflection.MethodInfo.GetCurrentMethod().Name);
            }
            return count;
        }

        public static bool IsToWms(string barCode)
        {
            // True when any marker row exists for the barcode.
            bool flag = false;
            try
            {
                string sqlSql = @"
                                select Id from tb_ToWmsRecord where BarCode=@BarCode
                            ";
                DataTable dt = DBUtility.SqlHelper.GetDataDateTable(DBUtility.SqlHelper.SqlConnString, CommandType.Text, sqlSql, Param("@BarCode", barCode));
                if (dt!=null && dt.Rows.Count>0)
                {
                    flag = true;
                }
            }
            catch(Exception ex)
            {
                LogHelper.WriteErrLogBase(ex.ToString(), System.Reflection.MethodInfo.GetCurrentMethod().Name);
            }
            return flag;
        }

        /// <summary>
        /// 条码已被21条码使用过
        /// </summary>
        /// <param name="sjBarCode"></param>
        /// <returns></returns>
        public static bool SjBarCodeIsInStockIn(string sjBarCode)
        {
            // Returns true without querying for a null or empty code, for any length other than
            // 20, and for a code containing a dot. Only a 20-character code without a dot is
            // looked up.
            if (string.IsNullOrEmpty(sjBarCode)) return true;
            if (sjBarCode.Length != 20) return true;
            if (sjBarCode.Contains(".")) return true;
            try
            {
                string sql = @"select top 1 * from [tb_StockIn] where [barcode]=@BarCode  order by createtime desc ";
                DataTable dt = DBUtility.SqlHelper.GetDataDateTable(DBUtility.SqlHelper.SqlConnString, CommandType.Text, sql, Param("@BarCode", sjBarCode));
                // Only the newest tb_StockIn row counts. No row gives false, and pass "0" gives
                // false. Any other pass value, NULL included, gives true, so a 20-character code
                // whose newest stock row has pass 1 returns true. A query error or a null table
                // also returns false.
                if (dt.Rows.Count == 0) return false;
                //厂内码重检要判断之前刻字了没有
                if (dt.Rows[0]["pass"].ToString() == "0")
                {
                    return false;
                }
                return true;
            }
            catch (Exception ex)
            {
                LogHelper.WriteErrLogBase(ex.ToString(), System.Reflection.MethodInfo.GetCurrentMethod().Name);
                return false;
            }
        }
        #endregion
    }



    /// <summary>
    /// Holds the extra pairing parts read by HaveOtherPart and HaveOtherPart_1. productID3 to 5 and
    /// qty3 to 5 mirror columns 3 to 5, while productID6 to 8 and qty6 to 8 hold columns 9 to 11 of
    /// tb_PunchAndStation. All values are kept as the text read, not parsed numbers.
    /// </summary>
    public class OtherPart
    {
        public string productID3
        {
            get;
            set;
        }
        public string productID4
        {
            get;
            set;
        }
        public string productID5
        {
            get;
            set;
        }

        public string productID6
        {
            get;
            set;
        }
        public string productID7
        {
            get;
            set;
        }
        public string productID8
        {
            get;
            set;
        }

        public string qty3
        {
            get;
            set;
        }
        public string qty4
        {
            get;
            set;
        }
        public string qty5
        {
            get;
            set;
        }

        public string qty6
        {
            get;
            set;
        }
        public string qty7
        {
            get;
            set;
        }
        public string qty8
        {
            get;
            set;
        }

    }
    /// <summary>
    /// Label text for a product: GetZcPrintLabel fills zcPartNo and zcName from tb_Product but does
    /// not set zcSerialNo.
    /// </summary>
    public class ZcPrintLabel
    {
        public string zcName
        {
            get;
            set;
        }
        public string zcPartNo
        {
            get;
            set;
        }
        public string zcSerialNo
        {
            get;
            set;
        }
    }
}
