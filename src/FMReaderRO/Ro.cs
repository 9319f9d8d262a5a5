/*
 * Holds the Romanian label strings used for fiscal report text, plus a table pairing English
 * interface texts with Romanian ones. Most labels are fixed constants. A few are properties that
 * choose their wording from the static ECR field, which names the cash register model. ECR is a
 * public mutable static shared by all callers, so it should be set before these properties are
 * read. Changing it alters what every later read returns, across the whole process.
 */
namespace FMReaderRO
{
    public static class Ro
    {
        /// <summary>
        /// Only ELCOM gets "Facturi:"; VALMED, GIPTRONIC, EXCEL and ADPOS all get "BONURI CUI:".
        /// The value is recomputed from ECR on each read, so nothing is cached.
        /// </summary>
        public static string strDailyInvoicesPref { get { return ECR == EcrType.ELCOM ? "Facturi:" : "BONURI CUI:"; } }

        public const string strReportFiscalFrom = "DE LA";
        public const string strReportFiscalTo = "PANA LA";
        public const string strReportFiscalDec = "NUMERE FRACT.";
        public const string strReportFiscalInt = "NUMERE INTREGI";
        public const string strReportFiscalizedAt = "DATA FISCALIZARII:";
        public const string strReportFiscal = "RAPORT FISCAL";
        public const string strReportFiscalAmanuntit = "DETALIAT";
        public const string strRamReset = "RESETARE RAM";
        public const string strFaraTva = "FARA TVA";
        public const string strAlteTaxe = "ALTE TAXE";
        /// <summary>
        /// The two trailing spaces are part of the value, so any exact comparison against this
        /// label includes them.
        /// </summary>
        public const string strKlenChange = "JE N  ";
        /// <summary>
        /// Constants without an access modifier are private, so only code inside Ro can reference
        /// this one and the others declared the same way.
        /// </summary>
        const string strEJReset = "RESETARE E.J.";
        /// <summary>
        /// EXCEL and VALMED return the same text. GIPTRONIC, ADPOS and ELCOM fall to the default
        /// branch, and so does an enum value cast from any other integer.
        /// </summary>
        public static string strReportClients
        {
            get
            {
                switch (ECR)
                {
                    case EcrType.EXCEL: return "NUMAR BONURI FISCALE";
                    case EcrType.VALMED: return "NUMAR BONURI FISCALE";
                    default: return "Clienti";
                }
            }
        }

        /// <summary>
        /// The runs of spaces inside these range labels are part of the values and give them a
        /// fixed width.
        /// </summary>
        const string strReportFiscalFromN = "De la   Nr  ";
        const string strReportFiscalToN = "Pana la Nr  ";
        const string strReportSertar = "IN SERTAR:";
        const string strReportNoFiscal = "RAPORT NEFISCAL";
        const string strReportFiscalScurt = "SUMAR";
        const string strReportAdditions = "ADAOS:";
        const string strReportSumVat = "GRUPE TVA";
        const string strReportVoidsReceipt = "ANULAT:";
        /// <summary>
        /// The leading space in " PRIMIT:" and " REST:" is kept as part of each label.
        /// </summary>
        const string strReportTotalIn = " PRIMIT:";
        const string strReportTotalOut = " REST:";
        const string strReportOfficialIn = "SUME INTRODUSE / SOLD INITIAL:";
        const string strReportOfficialOut = "SCOASE:";
        /// <summary>
        /// Only VALMED differs here, and every other model gets "RABAT:". The void, void-addition,
        /// void-discount and cash labels below use the same split between VALMED and the rest.
        /// </summary>
        public static string strReportDiscounts
        {
            get
            {
                if (ECR == EcrType.VALMED)
                    return "REDUCERE:";
                else
                    return "RABAT:";
            }
        }
        /// <summary>
        /// Unlike the VALMED splits around it, this one separates EXCEL from the rest. VALMED, the
        /// default model, therefore gets "DATA/ORA ACTIVARE:".
        /// </summary>
        public static string strReportEJInitDate
        {
            get
            {
                if (ECR == EcrType.EXCEL)
                    return
                        "DATA ACTIVARII JE:";
                else
                    return
                        "DATA/ORA ACTIVARE:";
            }
        }

        public static string strReportVoids
        {
            get
            {
                if (ECR == EcrType.VALMED)
                    return "VOID:";
                else
                    return "VOIDARE:";
            }
        }

        /// <summary>
        /// The VALMED wording uses "VOID" where the other models use "VOIDARE". The same pattern
        /// appears in the discount-void label below.
        /// </summary>
        public static string strReportVoidsAdd
        {
            get
            {
                if (ECR == EcrType.VALMED)
                    return "VOID ADAOS:";
                else
                    return "VOIDARE ADAOS:";
            }
        }

        public static string strReportVoidsDsc
        {
            get
            {
                if (ECR == EcrType.VALMED)
                    return "VOID REDUCERE:";
                else
                    return "VOIDARE RABAT:";
            }
        }

        /// <summary>
        /// With ECR left at VALMED this returns "VANZARI:"; setting ECR to GIPTRONIC, for example,
        /// makes the next read return "VANZARE:".
        /// </summary>
        public static string strReportCash
        {
            get
            {
                if (ECR == EcrType.VALMED)
                    return "VANZARI:";
                else
                    return "VANZARE:";
            }
        }

        /// <summary>
        /// The totals and tax-line labels from here on are constants, identical for every model.
        /// </summary>
        public const string strRapFiscalRecord = "Rap. Fiscal";
        public const string strRaportFiscalRecordTotal = "TOTAL";
        public const string strRaportFiscalTotal = "TOTAL PERIOADA";

        public const string strRaportFiscalTl = "TL";
        public const string strReportFiscalVat = "TVA";
        public const string strReportFiscalTax = "TL ALTE TAXE";

        /// <summary>
        /// The labels for header and fiscal-code changes are also fixed for every model.
        /// </summary>
        public const string strHeaderChanged = "Antet schimbat:";
        public const string strEIKChanged = "CIF este schimbat:";

        /// <summary>
        /// Every ECR-dependent property above reads this field at call time. Setting it to EXCEL,
        /// for example, changes strReportClients and strReportEJInitDate on their next read but
        /// leaves strReportDiscounts at "RABAT:". VALMED is also the enum's zero value.
        /// </summary>
        public static EcrType ECR = Ro.EcrType.VALMED;

        /// <summary>
        /// Members take the values 0 to 4 in declaration order. Each switch or if above tests
        /// specific members and sends anything else to its default or else branch.
        /// </summary>
        public enum EcrType { VALMED, GIPTRONIC, EXCEL, ADPOS, ELCOM }

        /// <summary>
        /// Entries are separated by "\r\n*****\r\n". Within an entry, the English text comes before
        /// "@" and its Romanian counterpart after it, as in "Search@Cauta". Some keys end with a
        /// space or a colon, which belong to the key, and the string ends with a separator.
        /// </summary>
        public static string Translation = "Address@Adresa\r\n*****\r\nUser mode@Mod de utilizator\r\n*****\r\nService mode@Mod de serviz\r\n*****\r\nBaud@Viteza\r\n*****\r\nBin File@Fisier Bin\r\n*****\r\nBin File | *.bin@Fisier Bin | *.bin\r\n*****\r\nCalculated hash@Calculare suma control-hash\r\n*****\r\nChecking EJ file...@Verificare fisier EJ...\r\n*****\r\nConvertedValue@Valoare Convertita\r\n*****\r\nEJ File | *.JE@Fisier JE | *.JE\r\n*****\r\nEJ file name (.JE)@Nume fisier JE (.JE)\r\n*****\r\nEJ view@Vizualizare JE\r\n*****\r\nField@Camp\r\n*****\r\nFile loaded successful.@Fisierul incarcat cu succes.\r\n*****\r\nText file loaded successful.@Fisierul text incarcat cu succes.\r\n*****\r\nEJ file loaded successful.@Fisierul JE incarcat cu succes.\r\n*****\r\nFiles loaded successful.@Fisiere incarcat cu succes.\r\n*****\r\nXML Files loaded successful.@Fisiere XML incarcat cu succes.\r\n*****\r\nFiscal memory reader RO@Cititor memorie fiscala RO\r\n*****\r\nXML reader RO@Cititor XML RO\r\n*****\r\nFM structure view@Vedere structura MF\r\n*****\r\nFM view@Vizualizare MF\r\n*****\r\nFormEJ@FormaJE\r\n*****\r\nFrom@De la\r\n*****\r\nHex value@Valoare HEX\r\n*****\r\nInvalid content of EJ!@Date EJ corupte!\r\n*****\r\nItemName@Nume\r\n*****\r\nLenght@Lungime\r\n*****\r\nLoading EJ file...@Se incarca fisierul EJ...\r\n*****\r\nLoading file @Se incarca fisierul\r\n*****\r\nLoading Fiscal memory file...@Se incarca fisierul memorie fiscala...\r\n*****\r\nOpen file@Deschide fisier\r\n*****\r\nFM file@Fisier MF\r\n*****\r\nEJ file@Fisier JE\r\n*****\r\nOpen EJ file (.JE)@Deschide fisier EJ (.JE)\r\n*****\r\nOpen EJ file (.JE)@Deschide fisier EJ (.JE)\r\n*****\r\nOpen FM file (.bin)@Deschide fisier MF (.bin)\r\n*****\r\nOperation canceled by user.@Operatie anulata de utilizator\r\n*****\r\nPlease wait...@Va rog asteptati...\r\n*****\r\nPort@Port\r\n*****\r\nRead EJ@Citesc JE\r\n*****\r\nRead EJ from device@Citesc JE din aparat\r\n*****\r\nRead XML@Citesc XML\r\n*****\r\nRead XML from device@Citesc XML din aparat\r\n*****\r\nRead Fiscal Memory from device@Citesc Memoria Fiscala din aparat\r\n*****\r\nRead FM@Citesc MF\r\n*****\r\nReading Device EJ...@Citire JE din aparat\r\n*****\r\nReading Device Fiscal memory...@Citire MF din aparat\r\n*****\r\nReceipt hash:@Suma control-hash al bonului\r\n*****\r\nRecord type@Tipul inregistrarii\r\n*****\r\nRelative Address@Adresa Relativa\r\n*****\r\nSave as .txt@Salvare ca .txt\r\n*****\r\nSearch@Cauta\r\n*****\r\nSelect EJ file (.JE)@Selectati fisierul JE\r\n*****\r\nSelect FM or EJ file@Selectati fisierul FM sau EJ\r\n*****\r\nFM or EJ file@Fisierul FM sau EJ\r\n*****\r\nFM, EJ, text file@Fisierul FM, EJ, text\r\n*****\r\nSelect fiscal memory content file (.bin)@Selectati fisierul cu continutul memoriei fiscale (.bin)\r\n*****\r\nStructureName@Nume Structura\r\n*****\r\nThe PortName cannot be empty.  Parameter name: PortName@NumelePorNu ati selectat Portul. Nume parametru: Port\r\n*****\r\nTo@Pana la\r\n*****\r\nValue@Valoare\r\n*****\r\nValueToHexString@Valoare Catre Sir HEX\r\n*****\r\nVersion@Versiune\r\n*****\r\nWrong hash on receipt @Suma de control-hash gresita a bonului\r\n*****\r\nWrong hash@Suma de control-hash gresita\r\n*****\r\nThe PortName cannot be empty.@NumelePorNu ati selectat Portul.\r\n*****\r\nParameter name: PortName@Nume parametru: Port\r\n*****\r\nText file@Fisier text\r\n*****\r\nText file (.txt)@Text file (.txt)\r\n*****\r\nText File | *.txt@Text File | *.txt\r\n*****\r\nBy Date@Pe date\r\n*****\r\nBy receipt@Pe bonuri\r\n*****\r\nBy Z report@Pe Nr.Rap.Z \r\n*****\r\nReport Number@Nr.Rap.Z \r\n*****\r\nRow Number@Nr.Randuri\r\n*****\r\nFiscal device NOT found!@AMEF nu raspunde\r\n*****\r\nFull EJ content@EJ plin\r\n*****\r\nLength@Lungimea\r\n*****\r\nNumber of successful processed receipts: @Numarul de bonuri procesate cu succes: \r\n*****\r\nNumber of successful processed reports: @Numarul de rapoarte procesate cu succes: \r\n*****\r\nSuccessful check.@Verificarea cu succes.\r\n*****\r\nBytes read:@Numarul de octeti:\r\n*****\r\nFile is not complete!@Fișierul nu este complet!\r\n*****\r\nError while loading file@Eroare la incarcarea fisierul\r\n*****\r\nEJ view including Non-Fiscal@Vizualizare JE inclusiv Non-fiscale\r\n*****\r\nEJ view | Fiscal only@Vizualizare JE | Doar Fiscale\r\n*****\r\nFiscal@Fiscale\r\n*****\r\nNon-Fiscal@Non-Fiscale\r\n*****\r\nFiscal and Non-Fiscal@Fiscale si Non-Fiscale\r\n*****\r\nAll@Toate\r\n*****\r\nYear@An\r\n*****\r\nMonth@Luna\r\n*****\r\nMonth@Luna\r\n*****\r\nFor Month@Pentru Luna\r\n*****\r\nCommunication@Comunicare\r\n*****\r\nIP Address@Adresa IP\r\n*****\r\nTCP port@TCP port\r\n*****\r\nFM and EJ reader RO@MF EJ Cititor RO\r\n*****\r\nData@Date\r\n*****\r\n";
    }

}
