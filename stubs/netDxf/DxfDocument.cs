// netDxf ライブラリの代用品（stand-in for the netDxf library）。WelsaVik が呼ぶ型とメンバーだけを持つ。
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using netDxf.Entities;
using netDxf.Objects;
using netDxf.Tables;

namespace netDxf
{
    // 図面　要素とグループを持ち、ASCIIのDXF（AC1015、Shift_JIS）に書き出す
    public class DxfDocument
    {
        private readonly List<EntityObject> entities = new List<EntityObject>();

        public List<Group> Groups { get; private set; }

        public DxfDocument()
        {
            Groups = new List<Group>();
        }

        public void AddEntity(EntityObject entity)
        {
            entities.Add(entity);
        }

        /// <summary>
        /// Save returns nothing here, and any exception from writing the file reaches the caller.
        /// netDxf's Save returns a bool.
        /// </summary>
        public void Save(string file)
        {
            // 本体を先に書いてハンドルを決め、$HANDSEEDを持つヘッダを前に付ける
            DxfWriter w = new DxfWriter();
            string[] blockRecords = WriteTables(w);
            string modelSpace = blockRecords[0];
            WriteBlocks(w, blockRecords);
            Dictionary<EntityObject, string> handles = new Dictionary<EntityObject, string>();
            w.Write(0, "SECTION");
            w.Write(2, "ENTITIES");
            foreach (EntityObject e in entities) {
                handles[e] = w.Handle();
                w.Write(0, e.DxfName);
                w.Write(5, handles[e]);
                w.Write(330, modelSpace);
                w.Write(100, "AcDbEntity");
                w.Write(8, e.Layer.Name);
                if (e.LineType != null)
                    w.Write(6, e.LineType.Name);
                w.Write(62, (int)e.Color.Index);
                if (e.Color.UseTrueColor)
                    w.Write(420, e.Color.ToTrueColor());
                e.WriteData(w);
            }
            w.Write(0, "ENDSEC");
            WriteObjects(w, handles);
            w.Write(0, "EOF");

            DxfWriter head = new DxfWriter();
            head.Write(0, "SECTION");
            head.Write(2, "HEADER");
            head.Write(9, "$ACADVER");
            head.Write(1, "AC1015");
            head.Write(9, "$DWGCODEPAGE");
            head.Write(3, "ANSI_932");
            head.Write(9, "$HANDSEED");
            head.Write(5, w.Handle());
            head.Write(0, "ENDSEC");
            File.WriteAllText(file, head.ToString() + w.ToString(), Encoding.GetEncoding("Shift_JIS"));
        }

        // 表を書き、モデル空間とペーパー空間のブロックレコードのハンドルを返す
        private string[] WriteTables(DxfWriter w)
        {
            List<LineType> lineTypes = new List<LineType> { LineType.Continuous };
            List<string> layers = new List<string> { "0" };
            List<TextStyle> styles = new List<TextStyle>();
            foreach (EntityObject e in entities) {
                if (e.LineType != null && !lineTypes.Exists(l => l.Name == e.LineType.Name))
                    lineTypes.Add(e.LineType);
                if (!layers.Contains(e.Layer.Name))
                    layers.Add(e.Layer.Name);
                Text text = e as Text;
                if (text != null && !styles.Exists(s => s.Name == text.Style.Name))
                    styles.Add(text.Style);
            }

            w.Write(0, "SECTION");
            w.Write(2, "TABLES");
            // These four tables are written with no entries here. netDxf writes its default
            // entries, such as the *Active viewport and the Standard dimension style.
            foreach (string name in new[] { "VPORT", "VIEW", "UCS", "DIMSTYLE" }) {
                w.BeginTable(name);
                w.Write(0, "ENDTAB");
            }

            string table = w.BeginTable("LTYPE");
            foreach (string name in new[] { "ByBlock", "ByLayer" }) {
                w.Record("LTYPE", table, "AcDbLinetypeTableRecord", name);
                w.Write(3, "");
                w.Write(72, 65);
                w.Write(73, 0);
                w.Write(40, 0.0);
            }
            foreach (LineType l in lineTypes) {
                w.Record("LTYPE", table, "AcDbLinetypeTableRecord", l.Name);
                w.Write(3, l.Description);
                w.Write(72, 65);
                w.Write(73, l.Segments.Length);
                double total = 0;
                foreach (double s in l.Segments)
                    total += Math.Abs(s);
                w.Write(40, total);
                foreach (double s in l.Segments) {
                    w.Write(49, s);
                    w.Write(74, 0);
                }
            }
            w.Write(0, "ENDTAB");

            table = w.BeginTable("LAYER");
            foreach (string name in layers) {
                w.Record("LAYER", table, "AcDbLayerTableRecord", name);
                w.Write(62, 7);
                w.Write(6, "Continuous");
            }
            w.Write(0, "ENDTAB");

            // Only the styles used by Text entities are listed here, so the table can be empty. A
            // netDxf document always holds the Standard text style.
            table = w.BeginTable("STYLE");
            foreach (TextStyle s in styles) {
                w.Record("STYLE", table, "AcDbTextStyleTableRecord", s.Name);
                w.Write(40, 0.0);
                w.Write(41, 1.0);
                w.Write(50, 0.0);
                w.Write(71, 0);
                w.Write(42, 2.5);
                w.Write(3, s.FontFile);
                w.Write(4, "");
            }
            w.Write(0, "ENDTAB");

            table = w.BeginTable("APPID");
            w.Record("APPID", table, "AcDbRegAppTableRecord", "ACAD");
            w.Write(0, "ENDTAB");

            table = w.BeginTable("BLOCK_RECORD");
            string[] blockRecords = {
                w.Record("BLOCK_RECORD", table, "AcDbBlockTableRecord", "*Model_Space"),
                w.Record("BLOCK_RECORD", table, "AcDbBlockTableRecord", "*Paper_Space")
            };
            w.Write(0, "ENDTAB");
            w.Write(0, "ENDSEC");
            return blockRecords;
        }

        // モデル空間とペーパー空間の空のブロック
        private static void WriteBlocks(DxfWriter w, string[] blockRecords)
        {
            string[] names = { "*Model_Space", "*Paper_Space" };
            w.Write(0, "SECTION");
            w.Write(2, "BLOCKS");
            for (int i = 0; i < 2; i++) {
                string owner = blockRecords[i], name = names[i];
                w.Write(0, "BLOCK");
                w.Write(5, w.Handle());
                w.Write(330, owner);
                w.Write(100, "AcDbEntity");
                w.Write(8, "0");
                w.Write(100, "AcDbBlockBegin");
                w.Write(2, name);
                w.Write(70, 0);
                w.Write(10, new Vector3(0, 0, 0));
                w.Write(3, name);
                w.Write(1, "");
                w.Write(0, "ENDBLK");
                w.Write(5, w.Handle());
                w.Write(330, owner);
                w.Write(100, "AcDbEntity");
                w.Write(8, "0");
                w.Write(100, "AcDbBlockEnd");
            }
            w.Write(0, "ENDSEC");
        }

        // 名前付き辞書のACAD_GROUPにグループを書く
        private void WriteObjects(DxfWriter w, Dictionary<EntityObject, string> handles)
        {
            string root = w.Handle();
            string groupDictionary = w.Handle();
            // Only the root dictionary, ACAD_GROUP and the groups are written here. netDxf also
            // writes layouts and its other dictionaries.
            w.Write(0, "SECTION");
            w.Write(2, "OBJECTS");
            w.Write(0, "DICTIONARY");
            w.Write(5, root);
            w.Write(330, "0");
            w.Write(100, "AcDbDictionary");
            w.Write(281, 1);
            w.Write(3, "ACAD_GROUP");
            w.Write(350, groupDictionary);
            List<string> groupHandles = new List<string>();
            w.Write(0, "DICTIONARY");
            w.Write(5, groupDictionary);
            w.Write(330, root);
            w.Write(100, "AcDbDictionary");
            w.Write(281, 1);
            foreach (Group g in Groups) {
                groupHandles.Add(w.Handle());
                w.Write(3, g.Name);
                w.Write(350, groupHandles[groupHandles.Count - 1]);
            }
            for (int i = 0; i < Groups.Count; i++) {
                w.Write(0, "GROUP");
                w.Write(5, groupHandles[i]);
                w.Write(330, groupDictionary);
                w.Write(100, "AcDbGroup");
                w.Write(300, "");
                w.Write(70, 0);
                w.Write(71, 1);
                foreach (EntityObject e in Groups[i].Entities)
                    w.Write(340, handles[e]);
            }
            w.Write(0, "ENDSEC");
        }
    }

    // グループコードと値を1行ずつ書く　ハンドルは1から順に振る
    internal class DxfWriter
    {
        private readonly StringBuilder text = new StringBuilder();
        private int handle;

        public string Handle()
        {
            return (++handle).ToString("X");
        }

        public void Write(int code, string value)
        {
            text.Append(code.ToString().PadLeft(3)).Append("\r\n").Append(value).Append("\r\n");
        }

        public void Write(int code, int value)
        {
            Write(code, value.ToString(CultureInfo.InvariantCulture));
        }

        public void Write(int code, double value)
        {
            Write(code, value.ToString("R", CultureInfo.InvariantCulture));
        }

        // 点は code、code+10、code+20 の3つに書く
        public void Write(int code, Vector3 point)
        {
            Write(code, point.X);
            Write(code + 10, point.Y);
            Write(code + 20, point.Z);
        }

        // 表の始まりを書き、表のハンドルを返す
        public string BeginTable(string name)
        {
            string h = Handle();
            Write(0, "TABLE");
            Write(2, name);
            Write(5, h);
            Write(330, "0");
            Write(100, "AcDbSymbolTable");
            Write(70, 0);
            return h;
        }

        // 表の項目の共通部分を書き、項目のハンドルを返す
        public string Record(string type, string table, string subclass, string name)
        {
            string h = Handle();
            Write(0, type);
            Write(5, h);
            Write(330, table);
            Write(100, "AcDbSymbolTableRecord");
            Write(100, subclass);
            Write(2, name);
            Write(70, 0);
            return h;
        }

        public override string ToString()
        {
            return text.ToString();
        }
    }
}
