/*
 * Describes the record layouts of a dump as data rather than parsing code. Each Get…2018 method
 * builds a fresh DumpRecord that pairs an FMrecordCode with an ordered list of DumpItem entries,
 * and each entry gives a field label, a length and a ContType. The string constants are shared
 * labels, so a field reused across layouts carries identical ItemName text. The static
 * SymbolsPerRow sets the length of the three header-text fields. There is no instance state, so
 * the methods can be called in any order; SymbolsPerRow, read at call time, is the only value that
 * can change their output.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace FMReaderRO
{
    /// <summary>
    /// Holds no instance data. Each method returns a new DumpRecord with its own List, so a caller
    /// that edits a returned layout does not change what later calls return. Every layout here
    /// starts with an ID item of length 1 (HEX) and ends with a CS item of length 2 (HEX). All but
    /// the logo layout place a DATE item of length 4 second. Only the first item of each list sets
    /// StructureName, which titles the record; the rest pass an empty StructureName.
    /// </summary>
    public class Dump
    {
        /// <summary>
        /// Field labels used as ItemName. A layout that uses a constant rather than a literal gets
        /// exactly the same label text as any other layout using it. SNPREF (length 2) and SN
        /// (length 8) appear only in the production layout, separated by a five-character ASCII
        /// item labelled "00000".
        /// </summary>
        public const string SNPREF = "Serial number prefix";
        public const string SN = "Serial number";
        public const string FM = "RL number";
        public const string LOGO = "Logo Bytes";
        public const string ID = "Identificator";
        public const string DATE = "Date";
        public const string H1 = "Header 1";
        public const string H2 = "Header 2";
        public const string H3 = "Header 3";
        public const string VR = "VAT rate";
        public const string CS = "Checksum";
        public const string RC = "Daily receipts count";
        /// <summary>
        /// Used in three layouts, always with length 1 and type DecimalPoint. In the Z report and
        /// fiscalization layouts it sits right after DATE; in the decimal point change event it
        /// follows the event number and a 1-long "0" item.
        /// </summary>
        public const string DP = "Decimal point";
        public const string VGR = "VAT group";
        public const string AT = "Alte tax";
        private const string DT = "Daily turnover";
        public const string DT1 = "Daily turnover VAT group A";
        public const string DT2 = "Daily turnover VAT group B";
        public const string DT3 = "Daily turnover VAT group C";
        public const string DT4 = "Daily turnover VAT group D";
        public const string DT5 = "Daily turnover VAT group E";
        public const string DT6 = "Daily turnover Alte tax";
        private const string DV = "Daily VAT amount";
        public const string DV1 = "Daily VAT amount VAT group A";
        public const string DV2 = "Daily VAT amount VAT group B";
        public const string DV3 = "Daily VAT amount VAT group C";
        public const string DV4 = "Daily VAT amount VAT group D";
        public const string DV5 = "Daily VAT amount VAT group E";
        public const string DV6 = "Daily VAT amount Alte tax";
        public const string DCRC = "Daily customer receipt counter";
        private const string DCT = "Daily customer turnover";
        public const string DCT1 = "Daily customer turnover VAT group A";
        public const string DCT2 = "Daily customer turnover VAT group B";
        public const string DCT3 = "Daily customer turnover VAT group C";
        public const string DCT4 = "Daily customer turnover VAT group D";
        public const string DCT5 = "Daily customer turnover VAT group E";
        public const string DCT6 = "Daily customer turnover Alte tax";
        public const string DCV = "Daily customer VAT sum";
        public const string SHA = "Daily signature";
        /// <summary>
        /// Length-15 ASCII field in both layouts that use it, GetFiscList2018 and
        /// GetOwnerVatNumberChange2018.
        /// </summary>
        public const string CIF = "Owner VAT Number (CIF)";
        /// <summary>
        /// Label for the length-2 INT field shared by the two SD card layouts,
        /// GetSDInitEventList2018 and GetSDChangeEventList2018.
        /// </summary>
        public const string EJN = "Last number of EJ";
        /// <summary>
        /// Label for the length-2 INT field in the RAM, battery and software reset layouts. Those
        /// three lists are identical item for item, apart from their code and title.
        /// </summary>
        public const string RN = "Last number of Reset event";
        /// <summary>
        /// Length-2 field of type ZReportOrEventNumber. In every event layout it sits third, right
        /// after DATE. The Z report places it fourth, after the decimal point item. The production,
        /// fiscalization, fiscalization header and logo layouts do not include it.
        /// </summary>
        public const string ZrepOrEvNumber = "Z-report or event Number";
        /// <summary>
        /// Length given to each of the three header lines H1–H3 in the two header layouts. It is a
        /// mutable static read when those methods run, so assigning it changes every header layout
        /// built afterwards but not one already returned. With 35, the three lines take 105 of the
        /// fiscalization header record's 112 and of the header change record's 115. Those items
        /// also set HasFloatLenght to true, which no other item in this class does.
        /// </summary>
        public static int SymbolsPerRow = 35;


        /// <summary>
        /// Initialises nothing. Every method reads only constants and SymbolsPerRow, so any
        /// instance produces the same layouts.
        /// </summary>
        public Dump()
        {
        }

        /// <summary>
        /// Builds the Z report layout, the largest here, with lengths summing to 350. ID 1 + DATE 4
        /// + DP 1 + number 2 = 8. Six turnovers and six VAT amounts at 5 each bring it to 68.
        /// Counters of 2, 4, 1 and 2 bring it to 77, and the customer counter plus six customer
        /// turnovers to 109. Four counter/amount pairs at 2 + 5 reach 137.
        /// </summary>
        public DumpRecord GetZRepList2018()
        {
            // The RA and PO blocks, 2 + 10 × 5 each, reach 241, and ten available sums reach 291.
            // Currency items (3 + 6 + 4) reach 304; DCV 5, open day 5 and a 2-long "0" reach 316;
            // SHA 32 and CS 2 end at 350. Turnover, VAT and customer turnover each follow groups
            // A–E plus Alte tax as 5-long MoneyHEX items. Counters are INT and each paired amount
            // is 5-long MoneyHEX.
            return new DumpRecord(
                FMrecordCode.Zreport,
                new List<DumpItem> {
                    new DumpItem() { StructureName = "Z report", ItemName = Dump.ID , Lenght = 1, Type = ContType.HEX },
                    new DumpItem() { StructureName = "", ItemName =  Dump.DATE , Lenght = 4, Type = ContType.DATE },
                    new DumpItem() {StructureName = "", ItemName = Dump.DP, Lenght = 1, Type = ContType.DecimalPoint},

                    new DumpItem() {StructureName = "", ItemName = Dump.ZrepOrEvNumber, Lenght = 2, Type = ContType.ZReportOrEventNumber},

                    new DumpItem() { StructureName = "", ItemName = Dump.DT1, Lenght = 5, Type = ContType.MoneyHEX },
                    new DumpItem() { StructureName = "", ItemName = Dump.DT2 , Lenght = 5, Type = ContType.MoneyHEX },
                    new DumpItem() { StructureName = "", ItemName = Dump.DT3 , Lenght = 5, Type = ContType.MoneyHEX },
                    new DumpItem() { StructureName = "", ItemName = Dump.DT4 , Lenght = 5, Type = ContType.MoneyHEX },
                    new DumpItem() { StructureName = "", ItemName = Dump.DT5 , Lenght = 5, Type = ContType.MoneyHEX },
                    new DumpItem() { StructureName = "", ItemName = Dump.DT6 , Lenght = 5, Type = ContType.MoneyHEX },
                    new DumpItem() { StructureName = "", ItemName = Dump.DV1 , Lenght = 5, Type = ContType.MoneyHEX },
                    new DumpItem() { StructureName = "", ItemName = Dump.DV2 , Lenght = 5, Type = ContType.MoneyHEX },
                    new DumpItem() { StructureName = "", ItemName = Dump.DV3 , Lenght = 5, Type = ContType.MoneyHEX },
                    new DumpItem() { StructureName = "", ItemName = Dump.DV4 , Lenght = 5, Type = ContType.MoneyHEX },
                    new DumpItem() { StructureName = "", ItemName = Dump.DV5 , Lenght = 5, Type = ContType.MoneyHEX },
                    new DumpItem() { StructureName = "", ItemName = Dump.DV6 , Lenght = 5, Type = ContType.MoneyHEX },
                    new DumpItem() { StructureName = "", ItemName = Dump.RC , Lenght = 2, Type = ContType.INT },
                    new DumpItem() { StructureName = "", ItemName = "Last receipt counter" , Lenght = 4, Type = ContType.INT},
                    new DumpItem() { StructureName = "", ItemName = "EJ number" , Lenght = 1, Type = ContType.INT},
                    new DumpItem() { StructureName = "", ItemName = "Daily reset counter" , Lenght = 2, Type = ContType.INT},

                    new DumpItem() { StructureName = "", ItemName = Dump.DCRC , Lenght = 2, Type = ContType.INT },
                    new DumpItem() { StructureName = "", ItemName = Dump.DCT1 , Lenght = 5, Type = ContType.MoneyHEX },
                    new DumpItem() { StructureName = "", ItemName = Dump.DCT2, Lenght = 5, Type = ContType.MoneyHEX },
                    new DumpItem() { StructureName = "", ItemName = Dump.DCT3, Lenght = 5, Type = ContType.MoneyHEX },
                    new DumpItem() { StructureName = "", ItemName = Dump.DCT4, Lenght = 5, Type = ContType.MoneyHEX },
                    new DumpItem() { StructureName = "", ItemName = Dump.DCT5, Lenght = 5, Type = ContType.MoneyHEX },
                    new DumpItem() { StructureName = "", ItemName = Dump.DCT6, Lenght = 5, Type = ContType.MoneyHEX },
                    new DumpItem() { StructureName = "", ItemName = "Daily cancelation counter" , Lenght = 2, Type = ContType.INT},
                    new DumpItem() { StructureName = "", ItemName = "Daily cancelation amount" , Lenght = 5, Type = ContType.MoneyHEX},
                    new DumpItem() { StructureName = "", ItemName = "Daily correction counter" , Lenght = 2, Type = ContType.INT},
                    new DumpItem() { StructureName = "", ItemName = "Daily correction amount" , Lenght = 5, Type = ContType.MoneyHEX},

                    new DumpItem() { StructureName = "", ItemName = "Daily discounts counter" , Lenght = 2, Type = ContType.INT},
                    new DumpItem() { StructureName = "", ItemName = "Daily discounts amount" , Lenght = 5, Type = ContType.MoneyHEX},
                    new DumpItem() { StructureName = "", ItemName = "Daily additions counter" , Lenght = 2, Type = ContType.INT},
                    new DumpItem() { StructureName = "", ItemName = "Daily additions amount" , Lenght = 5, Type = ContType.MoneyHEX},

                    new DumpItem() { StructureName = "", ItemName = "RA receipts counter" , Lenght = 2, Type = ContType.INT},
                    new DumpItem() { StructureName = "", ItemName = "RA sum for payment 0", Lenght = 5, Type = ContType.MoneyHEX},
                    new DumpItem() { StructureName = "", ItemName = "RA sum for payment 1", Lenght = 5, Type = ContType.MoneyHEX},
                    new DumpItem() { StructureName = "", ItemName = "RA sum for payment 2", Lenght = 5, Type = ContType.MoneyHEX},
                    new DumpItem() { StructureName = "", ItemName = "RA sum for payment 3", Lenght = 5, Type = ContType.MoneyHEX},
                    new DumpItem() { StructureName = "", ItemName = "RA sum for payment 4", Lenght = 5, Type = ContType.MoneyHEX},
                    new DumpItem() { StructureName = "", ItemName = "RA sum for payment 5", Lenght = 5, Type = ContType.MoneyHEX},
                    new DumpItem() { StructureName = "", ItemName = "RA sum for payment 6", Lenght = 5, Type = ContType.MoneyHEX},
                    new DumpItem() { StructureName = "", ItemName = "RA sum for payment 7", Lenght = 5, Type = ContType.MoneyHEX},
                    new DumpItem() { StructureName = "", ItemName = "RA sum for payment 8", Lenght = 5, Type = ContType.MoneyHEX},
                    new DumpItem() { StructureName = "", ItemName = "RA sum for payment 9", Lenght = 5, Type = ContType.MoneyHEX},

                    new DumpItem() { StructureName = "", ItemName = "PO receipts counter" , Lenght = 2, Type = ContType.INT},
                    new DumpItem() { StructureName = "", ItemName = "PO sum for payment 0", Lenght = 5, Type = ContType.MoneyHEX},
                    new DumpItem() { StructureName = "", ItemName = "PO sum for payment 1", Lenght = 5, Type = ContType.MoneyHEX},
                    new DumpItem() { StructureName = "", ItemName = "PO sum for payment 2", Lenght = 5, Type = ContType.MoneyHEX},
                    new DumpItem() { StructureName = "", ItemName = "PO sum for payment 3", Lenght = 5, Type = ContType.MoneyHEX},
                    new DumpItem() { StructureName = "", ItemName = "PO sum for payment 4", Lenght = 5, Type = ContType.MoneyHEX},
                    new DumpItem() { StructureName = "", ItemName = "PO sum for payment 5", Lenght = 5, Type = ContType.MoneyHEX},
                    new DumpItem() { StructureName = "", ItemName = "PO sum for payment 6", Lenght = 5, Type = ContType.MoneyHEX},
                    new DumpItem() { StructureName = "", ItemName = "PO sum for payment 7", Lenght = 5, Type = ContType.MoneyHEX},
                    new DumpItem() { StructureName = "", ItemName = "PO sum for payment 8", Lenght = 5, Type = ContType.MoneyHEX},
                    new DumpItem() { StructureName = "", ItemName = "PO sum for payment 9", Lenght = 5, Type = ContType.MoneyHEX},
                    new DumpItem() { StructureName = "", ItemName = "Available sum for payment 0", Lenght = 5, Type = ContType.MoneyHEX},
                    new DumpItem() { StructureName = "", ItemName = "Available sum for payment 1", Lenght = 5, Type = ContType.MoneyHEX},
                    new DumpItem() { StructureName = "", ItemName = "Available sum for payment 2", Lenght = 5, Type = ContType.MoneyHEX},
                    new DumpItem() { StructureName = "", ItemName = "Available sum for payment 3", Lenght = 5, Type = ContType.MoneyHEX},
                    new DumpItem() { StructureName = "", ItemName = "Available sum for payment 4", Lenght = 5, Type = ContType.MoneyHEX},
                    new DumpItem() { StructureName = "", ItemName = "Available sum for payment 5", Lenght = 5, Type = ContType.MoneyHEX},
                    new DumpItem() { StructureName = "", ItemName = "Available sum for payment 6", Lenght = 5, Type = ContType.MoneyHEX},
                    new DumpItem() { StructureName = "", ItemName = "Available sum for payment 7", Lenght = 5, Type = ContType.MoneyHEX},
                    new DumpItem() { StructureName = "", ItemName = "Available sum for payment 8", Lenght = 5, Type = ContType.MoneyHEX},
                    new DumpItem() { StructureName = "", ItemName = "Available sum for payment 9", Lenght = 5, Type = ContType.MoneyHEX},

                    new DumpItem() { StructureName = "", ItemName = "Currency name" , Lenght = 3, Type = ContType.ASCII},
                    new DumpItem() { StructureName = "", ItemName = "0" , Lenght = 6, Type = ContType.NULL},
                    new DumpItem() { StructureName = "", ItemName = "Currency rate" , Lenght = 4, Type = ContType.CurrencyRate},
                    new DumpItem() { StructureName = "", ItemName = Dump.DCV, Lenght = 5, Type = ContType.MoneyHEX},
                    new DumpItem() { StructureName = "", ItemName = "Open day sum" , Lenght = 5, Type = ContType.MoneyHEX},
                    new DumpItem() { StructureName = "", ItemName = "0" , Lenght = 2, Type = ContType.NULL},
                    new DumpItem() { StructureName = "", ItemName = Dump.SHA, Lenght = 32, Type = ContType.HEX },
                    new DumpItem() { StructureName = "", ItemName = Dump.CS, Lenght = 2, Type = ContType.HEX }
                });
            
        }

        /// <summary>
        /// Production layout, 32 long in total. It holds ID 1, DATE 4, a 1-long "0", FM version 3,
        /// then SNPREF 2, a 5-long ASCII item labelled "00000" and SN 8. Two 1-long "0" items,
        /// Version 4 and CS 2 complete it.
        /// </summary>
        public DumpRecord GetManifList2018()
        {
            // Several items here share the label "0", so ItemName alone does not identify a single
            // field in this layout; position in the list does.
            return new DumpRecord(
                FMrecordCode.Production,
                new List<DumpItem>
                {
                    new DumpItem() { StructureName = "Production", ItemName = Dump.ID, Lenght = 1, Type = ContType.HEX },
                    new DumpItem() { StructureName = "", ItemName = Dump.DATE, Lenght = 4, Type = ContType.DATE },
                    new DumpItem() { StructureName = "", ItemName = "0", Lenght = 1, Type = ContType.NULL },
                    new DumpItem() { StructureName = "", ItemName = "FM version", Lenght = 3, Type = ContType.ASCII },
                    new DumpItem() { StructureName = "", ItemName = SNPREF, Lenght = 2, Type = ContType.ASCII },
                    new DumpItem() { StructureName = "", ItemName = "00000", Lenght = 5, Type = ContType.ASCII },
                    new DumpItem() { StructureName = "", ItemName = SN, Lenght = 8, Type = ContType.ASCII },
                    new DumpItem() { StructureName = "", ItemName = "0", Lenght = 1, Type = ContType.NULL },
                    new DumpItem() { StructureName = "", ItemName = "0", Lenght = 1, Type = ContType.NULL },
                    new DumpItem() { StructureName = "", ItemName = "Version", Lenght = 4, Type = ContType.ASCII },
                    new DumpItem() { StructureName = "", ItemName = Dump.CS, Lenght = 2, Type = ContType.HEX }
                });
        }

        /// <summary>
        /// Fiscalization layout, 44 long. It holds ID, DATE and DP (1 + 4 + 1), four TaxPerc rates
        /// A–D at 2 each (8), and a 1-long NULL-typed VAT registration parameter. CIF 15, the FM
        /// item (label "RL number") 12 and CS 2 complete it.
        /// </summary>
        public DumpRecord GetFiscList2018()
        {
            // The rate items carry the literal labels "VAT rate A" to "VAT rate D", the same text,
            // length and type used in GetVatRatesList2018. This keeps the rate fields labelled
            // identically in both layouts.
            return new DumpRecord(
                FMrecordCode.Fiscalization,
                new List<DumpItem>
                {
                    new DumpItem() { StructureName = "Fiscalization", ItemName = Dump.ID, Lenght = 1, Type = ContType.HEX },
                    new DumpItem() { StructureName = "", ItemName = Dump.DATE, Lenght = 4, Type = ContType.DATE },
                    new DumpItem() { StructureName = "", ItemName = Dump.DP, Lenght = 1, Type = ContType.DecimalPoint },
                     new DumpItem() { StructureName = "", ItemName = "VAT rate A", Lenght = 2, Type = ContType.TaxPerc },
                    new DumpItem() { StructureName = "", ItemName = "VAT rate B", Lenght = 2, Type = ContType.TaxPerc },
                    new DumpItem() { StructureName = "", ItemName = "VAT rate C", Lenght = 2, Type = ContType.TaxPerc },
                    new DumpItem() { StructureName = "", ItemName = "VAT rate D", Lenght = 2, Type = ContType.TaxPerc },
                    new DumpItem() { StructureName = "", ItemName = "VAT registration parameter", Lenght = 1, Type = ContType.NULL },
                    new DumpItem() { StructureName = "", ItemName = CIF, Lenght = 15, Type = ContType.ASCII },
                    new DumpItem() { StructureName = "", ItemName = Dump.FM, Lenght = 12, Type = ContType.ASCII },
                    new DumpItem() { StructureName = "", ItemName = Dump.CS, Lenght = 2, Type = ContType.HEX }
                });
        }

        /// <summary>
        /// Fiscalization header layout: ID, DATE, three ASCII header lines H1–H3 of SymbolsPerRow
        /// each with HasFloatLenght set, then CS. With SymbolsPerRow at 35, the nominal total is 1
        /// + 4 + 3 × 35 + 2 = 112.
        /// </summary>
        public DumpRecord GetFiscHeaders2018()
        {
            // SymbolsPerRow is read here on each call, so the header lengths follow its current
            // value. Setting it to 40 beforehand gives 1 + 4 + 120 + 2 = 127.
            return new DumpRecord(
                FMrecordCode.FiscalizationHeader,
                new List<DumpItem> {
                    new DumpItem() { StructureName = "Fiscalization headers", ItemName = Dump.ID , Lenght = 1, Type = ContType.HEX },
                    new DumpItem() { StructureName = "", ItemName =  Dump.DATE , Lenght = 4, Type = ContType.DATE },
                    new DumpItem() { StructureName = "", ItemName =  Dump.H1 , Lenght = SymbolsPerRow, Type = ContType.ASCII ,HasFloatLenght = true},
                    new DumpItem() { StructureName = "", ItemName =  Dump.H2 , Lenght = SymbolsPerRow, Type = ContType.ASCII,HasFloatLenght = true },
                    new DumpItem() { StructureName = "", ItemName =  Dump.H3 , Lenght = SymbolsPerRow, Type = ContType.ASCII , HasFloatLenght = true},
                    new DumpItem() { StructureName = "", ItemName = Dump.CS, Lenght = 2, Type = ContType.HEX }
                }
            );
            
        }

        /// <summary>
        /// Header change event layout. It matches the fiscalization headers but adds the length-2
        /// event number after DATE and a 1-long item labelled "0" before CS. That gives 1 + 4 + 2 +
        /// 105 + 1 + 2 = 115 at 35 symbols per row.
        /// </summary>
        public DumpRecord GetHeaderChange2018()
        {
            // Only this layout and GetFiscHeaders2018 depend on SymbolsPerRow; every other layout
            // here has a fixed total.
            return new DumpRecord(
                FMrecordCode.HeaderChange,
                new List<DumpItem>
                {
                    new DumpItem() { StructureName = "Headers change event", ItemName = Dump.ID, Lenght = 1, Type = ContType.HEX },
                    new DumpItem() { StructureName = "", ItemName = Dump.DATE, Lenght = 4, Type = ContType.DATE },
                    new DumpItem() { StructureName = "", ItemName = Dump.ZrepOrEvNumber, Lenght = 2, Type = ContType.ZReportOrEventNumber },
                    new DumpItem() { StructureName = "", ItemName =  Dump.H1 , Lenght = SymbolsPerRow, Type = ContType.ASCII, HasFloatLenght = true },
                    new DumpItem() { StructureName = "", ItemName =  Dump.H2 , Lenght = SymbolsPerRow, Type = ContType.ASCII, HasFloatLenght = true  },
                    new DumpItem() { StructureName = "", ItemName =  Dump.H3 , Lenght = SymbolsPerRow, Type = ContType.ASCII, HasFloatLenght = true  },
                    new DumpItem() { StructureName = "", ItemName = "0", Lenght = 1, Type = ContType.HEX },
                    new DumpItem() { StructureName = "", ItemName = Dump.CS, Lenght = 2, Type = ContType.HEX }
                }
                );
            
        }

        /// <summary>
        /// VAT rate change event layout, 18 long: ID 1, DATE 4, event number 2, a 1-long "0", four
        /// TaxPerc rates of 2 each and CS 2.
        /// </summary>
        public DumpRecord GetVatRatesList2018()
        {
            // The rates follow the same A–D order and 2-long TaxPerc type as in GetFiscList2018.
            // Here they sit after the event number and a 1-long item rather than after the decimal
            // point.
            return new DumpRecord(
                FMrecordCode.VatRates,
                new List<DumpItem>
                {
                    new DumpItem() { StructureName = "VAT rates change event", ItemName = Dump.ID, Lenght = 1, Type = ContType.HEX },
                    new DumpItem() { StructureName = "", ItemName = Dump.DATE, Lenght = 4, Type = ContType.DATE },
                    new DumpItem() { StructureName = "", ItemName = Dump.ZrepOrEvNumber, Lenght = 2, Type = ContType.ZReportOrEventNumber },
                    new DumpItem() { StructureName = "", ItemName = "0", Lenght = 1, Type = ContType.NULL },
                    new DumpItem() { StructureName = "", ItemName = "VAT rate A", Lenght = 2, Type = ContType.TaxPerc },
                    new DumpItem() { StructureName = "", ItemName = "VAT rate B", Lenght = 2, Type = ContType.TaxPerc },
                    new DumpItem() { StructureName = "", ItemName = "VAT rate C", Lenght = 2, Type = ContType.TaxPerc },
                    new DumpItem() { StructureName = "", ItemName = "VAT rate D", Lenght = 2, Type = ContType.TaxPerc },
                    new DumpItem() { StructureName = "", ItemName = Dump.CS, Lenght = 2, Type = ContType.HEX }
                }
                );
        }

        /// <summary>
        /// Owner VAT number change event layout, 33 long. It holds ID 1, DATE 4, event number 2, a
        /// 1-long BOOL for VAT registered, an 8-long ASCII owner name, CIF 15 and CS 2.
        /// </summary>
        public DumpRecord GetOwnerVatNumberChange2018()
        {
            // This is the only layout here with a BOOL item. Its CIF item matches the one in
            // GetFiscList2018 in label, length and type.
            return new DumpRecord(
                FMrecordCode.OwnerVatNumberChange,
                new List<DumpItem>
                {
                    new DumpItem() { StructureName = "Owner VAT number (CIF) change event", ItemName = Dump.ID, Lenght = 1, Type = ContType.HEX },
                    new DumpItem() { StructureName = "", ItemName = Dump.DATE, Lenght = 4, Type = ContType.DATE },
                    new DumpItem() { StructureName = "", ItemName = Dump.ZrepOrEvNumber, Lenght = 2, Type = ContType.ZReportOrEventNumber },
                    new DumpItem() { StructureName = "", ItemName = "VAT registered", Lenght = 1, Type = ContType.BOOL },
                    new DumpItem() { StructureName = "", ItemName = "Owner Name", Lenght = 8, Type = ContType.ASCII },
                    new DumpItem() { StructureName = "", ItemName = CIF, Lenght = 15, Type = ContType.ASCII },
                    new DumpItem() { StructureName = "", ItemName = Dump.CS, Lenght = 2, Type = ContType.HEX }
                }
                 );
        }

        /// <summary>
        /// Decimal point change event layout, 11 long: ID 1, DATE 4, event number 2, a 1-long "0",
        /// DP 1 and CS 2.
        /// </summary>
        public DumpRecord GetDecimalChangeEventList2018()
        {
            // Its total of 11 equals that of the SD card and reset layouts, so the length sum
            // alone does not distinguish these record types. The FMrecordCode passed first is what
            // differs.
            return new DumpRecord(
                FMrecordCode.DecimalPointChange,
                new List<DumpItem>
                {
                    new DumpItem() { StructureName = "Decimal point change event", ItemName = Dump.ID, Lenght = 1, Type = ContType.HEX },
                    new DumpItem() { StructureName = "", ItemName = Dump.DATE, Lenght = 4, Type = ContType.DATE },
                    new DumpItem() { StructureName = "", ItemName = Dump.ZrepOrEvNumber, Lenght = 2, Type = ContType.ZReportOrEventNumber },
                    new DumpItem() { StructureName = "", ItemName = "0", Lenght = 1, Type = ContType.NULL },
                    new DumpItem() { StructureName = "", ItemName = Dump.DP, Lenght = 1, Type = ContType.DecimalPoint },
                    new DumpItem() { StructureName = "", ItemName = Dump.CS, Lenght = 2, Type = ContType.HEX }
                }
                );
        }

        /// <summary>
        /// Layout under FMrecordCode.SDInit, titled "SD card error event". It holds ID, DATE, event
        /// number, the EJN counter (INT, 2) and CS: 1 + 4 + 2 + 2 + 2 = 11.
        /// </summary>
        public DumpRecord GetSDInitEventList2018()
        {
            // Item for item, this matches GetSDChangeEventList2018; only the code and the
            // StructureName title differ.
            return new DumpRecord(
                FMrecordCode.SDInit, 
                new List<DumpItem>
                {
                    new DumpItem() { StructureName = "SD card error event", ItemName = Dump.ID, Lenght = 1, Type = ContType.HEX },
                    new DumpItem() { StructureName = "", ItemName = Dump.DATE, Lenght = 4, Type = ContType.DATE },
                    new DumpItem() { StructureName = "", ItemName = Dump.ZrepOrEvNumber, Lenght = 2, Type = ContType.ZReportOrEventNumber },
                    new DumpItem() { StructureName = "", ItemName = EJN, Lenght = 2, Type = ContType.INT },
                    new DumpItem() { StructureName = "", ItemName = Dump.CS, Lenght = 2, Type = ContType.HEX }
                }
                );
        }

        /// <summary>
        /// SD card change event layout, also 11 long. EJN is its only field beyond the shared ID,
        /// DATE, event number and CS.
        /// </summary>
        public DumpRecord GetSDChangeEventList2018()
        {
            // Keeping this list equal to the SD init one keeps both records at the same length and
            // field order.
            return new DumpRecord(
                FMrecordCode.SDChange, 
                new List<DumpItem>
                {
                    new DumpItem() { StructureName = "SD card change event", ItemName = Dump.ID, Lenght = 1, Type = ContType.HEX },
                    new DumpItem() { StructureName = "", ItemName = Dump.DATE, Lenght = 4, Type = ContType.DATE },
                    new DumpItem() { StructureName = "", ItemName = Dump.ZrepOrEvNumber, Lenght = 2, Type = ContType.ZReportOrEventNumber },
                    new DumpItem() { StructureName = "", ItemName = EJN, Lenght = 2, Type = ContType.INT },
                    new DumpItem() { StructureName = "", ItemName = Dump.CS, Lenght = 2, Type = ContType.HEX }
                }
                 );

        }

        /// <summary>
        /// RAM reset event layout, 11 long: ID, DATE, event number, RN as a 2-long INT, and CS.
        /// </summary>
        public DumpRecord GetRamResetList2018()
        {
            // The list ends with a comma after the CS item, which C# collection initializers
            // accept; the item count stays at five.
            return new DumpRecord(
                FMrecordCode.RamReset, 
                new List<DumpItem>
                {
                    new DumpItem() { StructureName = "RAM reset event", ItemName = Dump.ID, Lenght = 1, Type = ContType.HEX },
                    new DumpItem() { StructureName = "", ItemName = Dump.DATE, Lenght = 4, Type = ContType.DATE },
                    new DumpItem() { StructureName = "", ItemName = Dump.ZrepOrEvNumber, Lenght = 2, Type = ContType.ZReportOrEventNumber },
                    new DumpItem() { StructureName = "", ItemName = RN, Lenght = 2, Type = ContType.INT },
                    new DumpItem() { StructureName = "", ItemName = Dump.CS, Lenght = 2, Type = ContType.HEX },
                }
                );
        }

        /// <summary>
        /// Battery reset event layout with the same items and lengths as the RAM and software reset
        /// layouts. Only FMrecordCode.BatteryReset and the title distinguish it.
        /// </summary>
        public DumpRecord GetBatteryResetList2018()
        {
            return new DumpRecord(
                FMrecordCode.BatteryReset, 
                new List<DumpItem>
                {
                    new DumpItem() { StructureName = "Battery reset event", ItemName = Dump.ID, Lenght = 1, Type = ContType.HEX },
                    new DumpItem() { StructureName = "", ItemName = Dump.DATE, Lenght = 4, Type = ContType.DATE },
                    new DumpItem() { StructureName = "", ItemName = Dump.ZrepOrEvNumber, Lenght = 2, Type = ContType.ZReportOrEventNumber },
                    new DumpItem() { StructureName = "", ItemName = RN, Lenght = 2, Type = ContType.INT },
                    new DumpItem() { StructureName = "", ItemName = Dump.CS, Lenght = 2, Type = ContType.HEX }
                }
                 );

        }

        /// <summary>
        /// Software reset event layout, 11 long, with RN as its only field beyond ID, DATE, event
        /// number and CS.
        /// </summary>
        public DumpRecord GetSoftResetList2018()
        {
            return new DumpRecord(
                FMrecordCode.SoftwareReset, 
                new List<DumpItem>
                {
                    new DumpItem() { StructureName = "Software reset event", ItemName = Dump.ID, Lenght = 1, Type = ContType.HEX },
                    new DumpItem() { StructureName = "", ItemName = Dump.DATE, Lenght = 4, Type = ContType.DATE },
                    new DumpItem() { StructureName = "", ItemName = Dump.ZrepOrEvNumber, Lenght = 2, Type = ContType.ZReportOrEventNumber },
                    new DumpItem() { StructureName = "", ItemName = RN, Lenght = 2, Type = ContType.INT },
                    new DumpItem() { StructureName = "", ItemName = Dump.CS, Lenght = 2, Type = ContType.HEX }
                }
                 );
        }

        /// <summary>
        /// Logotype layout, 163 long: ID 1, a 160-long ImageBytes item and CS 2. It is the only
        /// layout without a DATE item and the only one using ImageBytes.
        /// </summary>
        public DumpRecord GetLogo2018()
        {
            // The image length is fixed at 160 and, unlike the header lines, does not follow
            // SymbolsPerRow.
            return new DumpRecord(
                FMrecordCode.Logo, 
                new List<DumpItem>
                {
                    new DumpItem() { StructureName = "Logotype", ItemName = Dump.ID, Lenght = 1, Type = ContType.HEX },
                    new DumpItem() { StructureName = "", ItemName = Dump.LOGO, Lenght = 160, Type = ContType.ImageBytes },
                    new DumpItem() { StructureName = "", ItemName = Dump.CS, Lenght = 2, Type = ContType.HEX }
                }
                );
        }

    }

}
