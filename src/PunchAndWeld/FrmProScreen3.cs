/*
 * Lists one row for each non-blank product ID among OtherPart's six slots, showing the part number
 * that ProScreenFunc finds and keeping the slot index in the row's Tag. Each Enter turns the
 * scanned barcode into a product ID and marks the first waiting row with that ID, ignoring case.
 * SetScan then writes the barcode and part number into ScanAll's static fields for that slot.
 */
using PunchAndWeld.DataSouce;
using System;
using System.Linq;
using System.Windows.Forms;

namespace PunchAndWeld
{
    /// <summary>
    /// Takes one scanned barcode for each other part that the assembly needs (slots 3 to 8 of
    /// OtherPart, which go into ScanAll.barCode1 … 6 and partNo1 … 6 in that order). When every
    /// part has passed it sets ScanAll.ScanResult and closes.
    /// </summary>
    public partial class FrmProScreen3 : Form
    {
        private readonly string[] productIDs;
        /// <summary>
        /// Indexed by slot 0 to 5, like productIDs and the row Tag. Slots with a blank ID get no
        /// row, so their false entries never hold up completion.
        /// </summary>
        private readonly bool[] passed = new bool[6];

        public FrmProScreen3(OtherPart otherPart)
        {
            InitializeComponent();
            productIDs = new string[] { otherPart.productID3, otherPart.productID4, otherPart.productID5, otherPart.productID6, otherPart.productID7, otherPart.productID8 };
            for (int i = 0; i < productIDs.Length; i++)
            {
                if (!string.IsNullOrWhiteSpace(productIDs[i]))
                {
                    ListViewItem item = new ListViewItem(ProScreenFunc.GetPartNoByID(productIDs[i]));
                    item.SubItems.Add("待扫描");
                    // Stores the slot rather than the row position: with only productID3 and
                    // productID5 filled, the two rows carry tags 0 and 2.
                    item.Tag = i;
                    listView1.Items.Add(item);
                }
            }
        }

        private void textBox1_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode != Keys.Return)
            {
                return;
            }
            string barcode = textBox1.Text.Trim();
            textBox1.Text = "";
            string productID = ProScreenFunc.GetProductID(barcode);
            foreach (ListViewItem item in listView1.Items)
            {
                int i = (int)item.Tag;
                if (!passed[i] && string.Equals(productIDs[i], productID, StringComparison.OrdinalIgnoreCase))
                {
                    passed[i] = true;
                    item.SubItems[1].Text = "已扫描";
                    SetScan(i, barcode, item.Text);
                    // Every row is rechecked after each pass. If the list is empty, no barcode can
                    // ever match, so the form never gets here.
                    if (listView1.Items.Cast<ListViewItem>().All(x => passed[(int)x.Tag]))
                    {
                        ScanAll.ScanResult = true;
                        Close();
                    }
                    // Stops at the first match, so one barcode fills one slot even when two slots
                    // want the same product.
                    return;
                }
            }
            MessageBox.Show("条码" + barcode + "不是待扫描的其他件，请重新扫描！", "提示", MessageBoxButtons.OK);
        }

        private static void SetScan(int slot, string barcode, string partNo)
        {
            switch (slot)
            {
                case 0: ScanAll.barCode1 = barcode; ScanAll.partNo1 = partNo; break;
                case 1: ScanAll.barCode2 = barcode; ScanAll.partNo2 = partNo; break;
                case 2: ScanAll.barCode3 = barcode; ScanAll.partNo3 = partNo; break;
                case 3: ScanAll.barCode4 = barcode; ScanAll.partNo4 = partNo; break;
                case 4: ScanAll.barCode5 = barcode; ScanAll.partNo5 = partNo; break;
                default: ScanAll.barCode6 = barcode; ScanAll.partNo6 = partNo; break;
            }
        }
    }
}
