using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace PDFEdit
{
    /// <summary>
    /// Holds TemplContentItem objects in a list. GetItem returns null for an out-of-range index
    /// instead of throwing, Sort uses the items' own default ordering, and ClearAllResult keeps
    /// every item but sets each one's ws to null.
    /// </summary>
    public class TemplContentList
    {
        private List<TemplContentItem> items = new List<TemplContentItem>();

        public int Count {
            get { return items.Count; }
        }

        public void ClearAll()
        {
            items.Clear();
        }

        public void AddNew(TemplContentItem tItem)
        {
            items.Add(tItem);
        }
        public TemplContentItem GetItem(int nItem)
        {
            if (nItem >= 0 && nItem < items.Count)
                return items[nItem];
            return null;
        }
        public void Sort()
        {
            items.Sort();
        }

        public void ClearAllResult()
        {
            foreach (TemplContentItem tItem in items)
                tItem.ws = null;
        }
}
}
