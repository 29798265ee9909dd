/*
 * Maps subject tags of the FIFF directory to patient fields. Each property searches the directory
 * again on every access through FindValue, taking the first matching tag's ToString. An absent tag
 * gives an empty string. Extra1 and Extra2 combine optional values into labelled text.
 */
using PsDataReaderI;

namespace PsDataReaderSeldano
{
    /// <summary>
    /// Interface to Seldano patient info
    /// </summary>
    public class PsPatientInfo : IPsPatientInfo
    {
        private FiffFile m_File;
        internal PsPatientInfo(FiffFile File) { this.m_File = File; }

        private string GetTextField(FiffTagKind tagKind)
        {
            var val = this.m_File.FindValue(tagKind);
            return (val == null ? "" : val.ToString());
        }
        public string FirstName => GetTextField(FiffTagKind.FIFF_SUBJ_FIRST_NAME);
        public string MiddleName => GetTextField(FiffTagKind.FIFF_SUBJ_MIDDLE_NAME);
        public string LastName => GetTextField(FiffTagKind.FIFF_SUBJ_LAST_NAME);
        public string PatientId => GetTextField(FiffTagKind.FIFF_SUBJ_HIS_ID);
        public string Gender => GetTextField(FiffTagKind.FIFF_SUBJ_SEX);
        public string Hand => GetTextField(FiffTagKind.FIFF_SUBJ_HAND);
        public string DateOfBirth => GetTextField(FiffTagKind.FIFF_SUBJ_BIRTH_DAY);
        public string Physician => GetTextField(FiffTagKind.FIFF_EXPERIMENTER);
        public string Technician => GetTextField(FiffTagKind.FIFF_CREATOR);
        /// <summary>
        /// No tag feeds this field, so it is always empty.
        /// </summary>
        public string Medications => "";
        public string History => GetTextField(FiffTagKind.FIFF_SUBJ_COMMENT);
        /// <summary>
        /// Joins weight and height with ", " only when both exist. Weight 70 and height 180 give
        /// "Weight=70, Height=180"; weight alone gives "Weight=70".
        /// </summary>
        public string Extra1
        {
            get
            {
                var weight = GetTextField(FiffTagKind.FIFF_SUBJ_WEIGHT);
                var height = GetTextField(FiffTagKind.FIFF_SUBJ_HEIGHT);
                string s = "";
                if (weight != "")
                    s = "Weight=" + weight;
                if (height != "")
                {
                    if (s != "")
                        s += ", ";
                    s += "Height=" + height;
                }
                return (s);
            }
        }

        /// <summary>
        /// Empty when there is no subject id, otherwise "ID=" followed by it.
        /// </summary>
        public string Extra2
        {
            get
            {
                string id = GetTextField(FiffTagKind.FIFF_SUBJ_ID);
                return (id == "" ? "" : "ID=" + id);
            }
        }
    }
}
