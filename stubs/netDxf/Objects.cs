// netDxf ライブラリの代用品（stand-in for the netDxf library）。WelsaVik が呼ぶ型とメンバーだけを持つ。
using System.Collections.Generic;
using netDxf.Entities;

namespace netDxf.Objects
{
    // 要素のグループ（DXFのGROUPオブジェクト）
    public class Group
    {
        public string Name { get; private set; }
        public List<EntityObject> Entities { get; private set; }

        public Group(string name)
        {
            Name = name;
            Entities = new List<EntityObject>();
        }
    }
}
