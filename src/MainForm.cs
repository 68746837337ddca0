/*
 * Hosts the single window. Its button lets the user pick drawings, and ConvertFiles then converts
 * them in order, asking through callbacks about existing DXF files and failed saves. The report it
 * builds replaces the text box contents. ConvertFiles and ConvertFile are static and take the
 * questions as delegates, so they also run without any dialog.
 */
using System;
using System.Drawing;
using System.IO;
using System.Text;
using System.Windows.Forms;

namespace WelsaVik
{
	/// <summary>
	/// メイン画面　選んだ図面をDXFに変換し、ファイルごとの結果とメッセージを表示する
	/// </summary>
	class MainForm : Form
	{
		private Button btnConvert;
		private TextBox txtResult;

		public MainForm()
		{
			Text = "WelsaVik";
			ClientSize = new Size(640, 420);

			btnConvert = new Button();
			btnConvert.Text = "図面を選んでDXFに変換...";
			btnConvert.Location = new Point(12, 12);
			btnConvert.Size = new Size(200, 28);
			btnConvert.Click += btnConvert_Click;

			txtResult = new TextBox();
			txtResult.Multiline = true;
			txtResult.ReadOnly = true;
			txtResult.WordWrap = false;
			txtResult.ScrollBars = ScrollBars.Both;
			txtResult.Location = new Point(12, 52);
			txtResult.Size = new Size(616, 356);
			txtResult.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;

			Controls.Add(btnConvert);
			Controls.Add(txtResult);
		}

		private void btnConvert_Click(object sender, EventArgs e)
		{
			using (OpenFileDialog dlg = new OpenFileDialog()) {
				dlg.Filter = "K-CAD図面 (*.kcd)|*.kcd|すべてのファイル (*.*)|*.*";
				dlg.Multiselect = true;
				if (dlg.ShowDialog(this) != DialogResult.OK) {
					return;
				}
				Cursor = Cursors.WaitCursor;
				// The report is built for every file first and then replaces the box's text in one
				// step.
				txtResult.Text = ConvertFiles(dlg.FileNames, AskOverwrite, AskRetry);
				Cursor = Cursors.Default;
			}
		}

		/// <summary>
		/// DXFが既にある時の確認　はい、全て上書き、スキップ、キャンセルの4つのボタン
		/// </summary>
		private E上書き確認 AskOverwrite(string dxfpath)
		{
			E上書き確認 answer = E上書き確認.キャンセル;	// 閉じた時はキャンセル
			using (Form dlg = new Form()) {
				dlg.Text = "上書き確認";
				dlg.FormBorderStyle = FormBorderStyle.FixedDialog;
				dlg.StartPosition = FormStartPosition.CenterParent;
				dlg.MinimizeBox = false;
				dlg.MaximizeBox = false;
				dlg.ClientSize = new Size(440, 100);
				Label label = new Label();
				label.Text = dxfpath + " は既にあります。上書きしますか？";
				label.Location = new Point(12, 12);
				label.Size = new Size(416, 40);
				dlg.Controls.Add(label);
				// Each button shows its enum member name, and this order places the buttons left
				// to right at x = 12, 118, 224 and 330.
				E上書き確認[] answers = { E上書き確認.はい, E上書き確認.全て上書き, E上書き確認.スキップ, E上書き確認.キャンセル };
				for (int i = 0; i < answers.Length; i++) {
					E上書き確認 value = answers[i];
					Button button = new Button();
					button.Text = value.ToString();
					button.Location = new Point(12 + i * 106, 60);
					button.Size = new Size(98, 28);
					// value is declared inside the loop, so each handler keeps its own answer
					// rather than the last one.
					button.Click += (s, ev) => { answer = value; dlg.Close(); };
					dlg.Controls.Add(button);
				}
				dlg.ShowDialog(this);
			}
			return answer;
		}

		/// <summary>
		/// DXFを保存できなかった時の確認　再試行か再試行キャンセル
		/// </summary>
		private E上書き確認 AskRetry(string dxfpath, string reason)
		{
			DialogResult result = MessageBox.Show(this, dxfpath + " を保存できません。\r\n" + reason, "保存エラー",
				MessageBoxButtons.RetryCancel, MessageBoxIcon.Warning);
			// Closing the message box counts as Cancel, so only the Retry button yields 再試行.
			return result == DialogResult.Retry ? E上書き確認.再試行 : E上書き確認.再試行キャンセル;
		}

		/// <summary>
		/// 図面を順にDXFに変換する　既にあるDXFは上書き確認で答えを聞く
		/// 全て上書きとキャンセルは後のファイルにも効く
		/// </summary>
		/// <returns>ファイルごとの結果とメッセージ</returns>
		public static string ConvertFiles(string[] paths, Func<string, E上書き確認> overwrite, Func<string, string, E上書き確認> retry)
		{
			StringBuilder result = new StringBuilder();
			// Both flags carry over to later files. After 全て上書き no further question is asked.
			// After キャンセル, every remaining file is reported as not converted, even one whose DXF
			// does not exist.
			bool overwriteAll = false;
			bool cancel = false;
			foreach (string path in paths) {
				string dxfpath = Path.ChangeExtension(path, ".dxf");
				result.Append(path + "\r\n");
				// Example with A, B and C all having DXF files: はい at A overwrites A and still
				// asks at B. スキップ at B leaves B's DXF alone and asks again at C.
				if (!cancel && !overwriteAll && File.Exists(dxfpath)) {
					E上書き確認 answer = overwrite(dxfpath);
					if (answer == E上書き確認.スキップ) {
						result.Append("  スキップしました（DXFは元のままです）\r\n");
						continue;
					}
					cancel = (answer == E上書き確認.キャンセル);
					overwriteAll = (answer == E上書き確認.全て上書き);
				}
				if (cancel) {
					result.Append("  キャンセルしたので変換していません\r\n");
					continue;
				}
				result.Append(ConvertFile(path, dxfpath, retry));
			}
			return result.ToString();
		}

		/// <summary>
		/// 図面1つをDXFに変換する
		/// </summary>
		/// <returns>書いたDXFか書かなかった理由と、図面のメッセージ</returns>
		public static string ConvertFile(string path, string dxfpath, Func<string, string, E上書き確認> retry)
		{
			cymetiaHeader header = null;
			try {
				Extractdata extractdata = new Extractdata(path);
				header = new cymetiaHeader(path, extractdata);
				if (!header.Read()) {
					return "  DXFは書いていません：ヘッダが読めません（先頭20レコードにVersionがありません）\r\n" + kcadelement.message;
				}
				Dxf dxf = new Dxf();
				// The kcaddata object is not kept, so what it converts reaches the file only
				// through dxf.
				new kcaddata(header, extractdata, dxf);
				// Only IOException and UnauthorizedAccessException lead to the retry question. The
				// save repeats until it succeeds or the answer is anything other than 再試行. Any
				// other exception falls to the outer catch.
				while (true) {
					try {
						dxf.Save(dxfpath);
						return "  DXFを書きました：" + dxfpath + "\r\n" + kcadelement.message;
					}
					catch (Exception ex) when (ex is IOException || ex is UnauthorizedAccessException) {
						if (retry(dxfpath, ex.Message) != E上書き確認.再試行) {
							return "  保存をやめました：" + ex.Message + "\r\n" + kcadelement.message;
						}
					}
				}
			}
			catch (Exception ex) {
				// ヘッダを作る前の失敗では前の図面のメッセージを出さない
				return "  DXFは書いていません：" + ex.Message + "\r\n" + (header != null ? kcadelement.message : "");
			}
		}
	}
}
