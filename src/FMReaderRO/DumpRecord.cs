/*
 * Groups a record code with its list of dump items, plus a Z number and a date that the
 * constructor leaves at their defaults, and finds the first item in the list with a given name.
 */
using System;
using System.Collections.Generic;
using System.Linq;


namespace FMReaderRO
{

    public class DumpRecord
    {
        public FMrecordCode Type { get; set; }
        public List<DumpItem> List { get; set; }
        public UInt64 ZNumber { get; set; }
        public DateTime Date { get; set; }

        public DumpRecord(FMrecordCode type, List<DumpItem> list)
        {
            Type = type;
            List = list;
        }

        public DumpItem GetFirst(string itemName)
        {
            return List.Where(d => d.ItemName == itemName).FirstOrDefault();
        }
    }
}
