// STAND-IN for the READERDEMO scanner SDK: the enumerations the project calls, numbered as the
// project's code numbers them (result 8 is the document type, 6 the page graphics, 103 the chip
// image, 201 the portrait field; the document number is field No. 2).
namespace READERDEMO
{
    public enum eRPRM_ResultType
    {
        RPRM_ResultType_RawImage = 1,
        RPRM_ResultType_Graphics = 6
    }

    public enum eCheckType
    {
        ChT_Visual = 6,
        ChT_DocumentType = 8
    }

    public enum eRPRM
    {
        ePrRFID_Image = 103
    }

    public enum eGraphicFieldType
    {
        gftPortrait = 201
    }

    public enum eLED_Color
    {
        ledNone = 0,
        ledGreen = 1,
        ledRed = 2
    }

    public enum eRPRM_FieldVerificationResult
    {
        RCF_Disabled = 0,
        RCF_Verified = 1,
        RCF_Not_Verified = 2,
        RCF_Compare_True = 3,
        RCF_Compare_False = 4
    }

    public enum eVisualFieldType
    {
        ft_Issuing_State_Code = 1,
        ft_Document_Number = 2,
        ft_Surname = 3,
        ft_Given_Names = 4,
        ft_Fathers_Name = 5,
        ft_Sex = 6,
        ft_Date_of_Birth = 7,
        ft_Nationality_Code = 8,
        ft_Place_of_Birth = 9,
        ft_Date_of_Registration = 10,
        ft_Address_State = 11,
        ft_Address_Area = 12,
        ft_Address_City = 13,
        ft_Address_Street = 14,
        ft_Address_House = 15,
        ft_Address_Building = 16,
        ft_Address_Flat = 17,
        ft_Authority_Code = 18,
        ft_Authority = 19,
        ft_Other = 20,
        ft_Date_of_Issue = 21,
        ft_Document_Series = 22,
        ft_Booklet_Number = 23,
        ft_Issuing_State_Name = 24,
        ft_Date_of_Expiry = 25,
        ft_Nationality = 26,
        ft_Passport_Number = 27,
        ft_Visa_Valid_From = 28,
        ft_Visa_Number = 29,
        ft_Visa_Type = 30,
        ft_Number_of_Entries = 31,
        ft_Surname_And_Given_Names = 32
    }
}
