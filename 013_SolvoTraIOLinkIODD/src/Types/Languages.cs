/*
 * Lists the languages a text can be tagged with, as one enum whose members are two-letter
 * upper-case codes, each paired through a System.ComponentModel Description attribute with an
 * English display name. The enum holds no logic: code that wants the display name must read the
 * attribute by reflection, while the member name gives the code. Members take sequential integer
 * values from 0 in declaration order, so EN is 0, AA is 1, ZU is 182 and the trailing Undefined is
 * 183. Because the values follow position, the order of the list matters wherever a numeric value
 * is stored, cast or compared.
 */
namespace SolvoTra.IOLink.IODD.Types
{
    using System;
    using System.ComponentModel;

    
    /// <summary>
    /// Binary serialization stores an enum member as its integer value, so inserting, removing or
    /// moving a member changes what previously stored data reads back as. Serializers that write
    /// the member name, such as XmlSerializer, depend on the names instead, so renaming a member
    /// breaks data they wrote earlier even though the order stays the same.
    /// </summary>
    [Serializable]
    public enum Languages
    {
        
        /// <summary>
        /// EN is declared ahead of the rest of the list, which gives it value 0. An uninitialized
        /// field, default(Languages) or a cast of the integer 0 therefore all yield EN, not
        /// Undefined, so code cannot tell an unset language from one deliberately set to English.
        /// </summary>
        [Description("English")]
        EN,
        
        /// <summary>
        /// From here on the members roughly follow the alphabetical order of their English names
        /// rather than of their codes. For example, AR (Arabic) comes before AN (Aragonese) and HY
        /// (Armenian), so a search or an insertion must not assume the list is sorted by code.
        /// </summary>
        [Description("Afar")]
        AA,
        
        [Description("Abkhazian")]
        AB,
        
        [Description("Avestan")]
        AE,
        
        [Description("Afrikaans")]
        AF,
        
        [Description("Akan")]
        AK,
        
        [Description("Arabic")]
        AR,
        
        [Description("Aragonese")]
        AN,
        
        [Description("Armenian")]
        HY,
        
        [Description("Assamese")]
        AS,
        
        [Description("Avaric")]
        AV,
        
        [Description("Aymara")]
        AY,
        
        [Description("Azerbaijani")]
        AZ,
        
        [Description("Bashkir")]
        BA,
        
        [Description("Bambara")]
        BM,
        
        [Description("Basque")]
        EU,
        
        [Description("Belarusian")]
        BE,
        
        [Description("Bengali")]
        BN,
        
        [Description("Bihari")]
        BH,
        
        [Description("Bislama")]
        BI,
        
        [Description("Tibetan")]
        BO,
        
        [Description("Bosnian")]
        BS,
        
        [Description("Breton")]
        BR,
        
        [Description("Bulgarian")]
        BG,
        
        [Description("Burmese")]
        MY,
        
        [Description("Catalan")]
        CA,
        
        [Description("Czech")]
        CS,
        
        [Description("Chamorro")]
        CH,
        
        [Description("Chechen")]
        CE,
        
        [Description("Chinese")]
        ZH,
        
        [Description("Church")]
        CU,
        
        [Description("Chuvash")]
        CV,
        
        [Description("Cornish")]
        KW,
        
        [Description("Corsicanc")]
        CO,
        
        [Description("Cree")]
        CR,
        
        [Description("Welsh")]
        CY,
        
        [Description("Danish")]
        DA,
        
        [Description("German")]
        DE,
        
        [Description("Maldivian")]
        DV,
        
        [Description("Dutch")]
        NL,
        
        [Description("Dzongkha")]
        DZ,
        
        [Description("Greek")]
        EL,
        
        [Description("Esperanto")]
        EO,
        
        [Description("Estonian")]
        ET,
        
        [Description("Ewe")]
        EE,
        
        [Description("Faroese")]
        FO,
        
        [Description("Persian")]
        FA,
        
        [Description("Fijian")]
        FJ,
        
        [Description("Finnish")]
        FI,
        
        [Description("French")]
        FR,
        
        [Description("Western")]
        FY,
        
        [Description("Fulah")]
        FF,
        
        [Description("Georgian")]
        KA,
        
        [Description("Gaelic")]
        GD,
        
        [Description("Irish")]
        GA,
        
        [Description("Galician")]
        GL,
        
        [Description("Manx")]
        GV,
        
        [Description("Guarani")]
        GN,
        
        [Description("Gujarati")]
        GU,
        
        [Description("Haitian")]
        HT,
        
        [Description("Hausa")]
        HA,
        
        [Description("Hebrew")]
        HE,
        
        [Description("Herero")]
        HZ,
        
        [Description("Hindi")]
        HI,
        
        [Description("Hiri")]
        HO,
        
        [Description("Croatian")]
        HR,
        
        [Description("Hungarian")]
        HU,
        
        [Description("Igbo")]
        IG,
        
        [Description("Icelandic")]
        IS,
        
        [Description("Ido")]
        IO,
        
        [Description("Sichuan")]
        II,
        
        [Description("Inuktitut")]
        IU,
        
        [Description("Interlingue")]
        IE,
        
        [Description("Interlingua")]
        IA,
        
        [Description("Indonesian")]
        ID,
        
        [Description("Inupiaq")]
        IK,
        
        [Description("Italian")]
        IT,
        
        [Description("Javanese")]
        JV,
        
        [Description("Japanese")]
        JA,
        
        [Description("Kalaallisut")]
        KL,
        
        [Description("Kashmiri")]
        KS,
        
        [Description("Kannada")]
        KN,
        
        [Description("Kanuri")]
        KR,
        
        [Description("Kazakh")]
        KK,
        
        [Description("Kikuyu;")]
        KI,
        
        [Description("Central")]
        KM,
        
        [Description("Kinyarwanda")]
        RW,
        
        [Description("Kirghiz")]
        KY,
        
        [Description("Komi")]
        KV,
        
        [Description("Kongo")]
        KG,
        
        [Description("Korean")]
        KO,
        
        [Description("Kuanyama")]
        KJ,
        
        [Description("Kurdish")]
        KU,
        
        [Description("Lao")]
        LO,
        
        [Description("Latin")]
        LA,
        
        [Description("Latvian")]
        LV,
        
        [Description("Limburgan")]
        LI,
        
        [Description("Lingala")]
        LN,
        
        [Description("Lithuanian")]
        LT,
        
        [Description("Luxembourgish")]
        LB,
        
        [Description("Luba-Katanga")]
        LU,
        
        [Description("Ganda")]
        LG,
        
        [Description("Macedonian")]
        MK,
        
        [Description("Marshallese")]
        MH,
        
        [Description("Malayalam")]
        ML,
        
        [Description("Maori")]
        MI,
        
        [Description("Marathi")]
        MR,
        
        [Description("Malay")]
        MS,
        
        [Description("Malagasy")]
        MG,
        
        [Description("Maltese")]
        MT,
        
        [Description("Mongolian")]
        MN,
        
        [Description("Nauru")]
        NA,
        
        [Description("Navajo")]
        NV,
        
        /// <summary>
        /// NR and the following ND carry the same Description text. A lookup from display text back
        /// to a member therefore cannot tell them apart, and a list built from the descriptions
        /// shows the same label twice; only the member name or its value distinguishes the two.
        /// </summary>
        [Description("Ndebele")]
        NR,
        
        [Description("Ndebele")]
        ND,
        
        [Description("Ndonga")]
        NG,
        
        [Description("Nepali")]
        NE,
        
        /// <summary>
        /// NN and NO further down share one Description as well, so, as with NR and ND, the display
        /// text alone does not identify the member. A reverse lookup that stops at the first match
        /// in declaration order would always return NN for that text.
        /// </summary>
        [Description("Norwegian")]
        NN,
        
        [Description("BokmÃ¥l")]
        NB,
        
        [Description("Norwegian")]
        NO,
        
        [Description("Chichewa")]
        NY,
        
        [Description("Occitan")]
        OC,
        
        [Description("Ojibwa")]
        OJ,
        
        [Description("Oriya")]
        OR,
        
        [Description("Oromo")]
        OM,
        
        [Description("Ossetian")]
        OS,
        
        [Description("Panjabi")]
        PA,
        
        [Description("Pali")]
        PI,
        
        [Description("Polish")]
        PL,
        
        [Description("Portuguese")]
        PT,
        
        [Description("Pushto")]
        PS,
        
        [Description("Quechua")]
        QU,
        
        [Description("Romansh")]
        RM,
        
        [Description("Romanian")]
        RO,
        
        [Description("Rundi")]
        RN,
        
        [Description("Russian")]
        RU,
        
        [Description("Sango")]
        SG,
        
        [Description("Sanskrit")]
        SA,
        
        [Description("Sinhala")]
        SI,
        
        [Description("Slovak")]
        SK,
        
        [Description("Slovenian")]
        SL,
        
        [Description("Northern")]
        SE,
        
        [Description("Samoan")]
        SM,
        
        [Description("Shona")]
        SN,
        
        [Description("Sindhi")]
        SD,
        
        [Description("Somali")]
        SO,
        
        [Description("Sotho")]
        ST,
        
        [Description("Spanish")]
        ES,
        
        [Description("Albanian")]
        SQ,
        
        [Description("Sardinian")]
        SC,
        
        [Description("Serbian")]
        SR,
        
        [Description("Swati")]
        SS,
        
        [Description("Sundanese")]
        SU,
        
        [Description("Swahili")]
        SW,
        
        [Description("Tahitian")]
        TY,
        
        [Description("Tamil")]
        TA,
        
        [Description("Swedish")]
        SV,
        
        [Description("Tatar")]
        TT,
        
        [Description("Telugu")]
        TE,
        
        [Description("Tajik")]
        TG,
        
        [Description("Thai")]
        TH,
        
        [Description("Tagalog")]
        TL,
        
        [Description("Tigrinya")]
        TI,
        
        [Description("Tonga")]
        TO,
        
        [Description("Tswana")]
        TN,
        
        [Description("Tsonga")]
        TS,
        
        [Description("Turkmen")]
        TK,
        
        [Description("Turkish")]
        TR,
        
        [Description("Twi")]
        TW,
        
        [Description("Uighur")]
        UG,
        
        [Description("Ukrainian")]
        UK,
        
        [Description("Urdu")]
        UR,
        
        [Description("Uzbek")]
        UZ,
        
        [Description("Venda")]
        VE,
        
        [Description("Vietnamese")]
        VI,
        
        [Description("VolapÃ¼k")]
        VO,
        
        [Description("Walloon")]
        WA,
        
        [Description("Wolof")]
        WO,
        
        [Description("Xhosa")]
        XH,
        
        [Description("Yiddish")]
        YI,
        
        [Description("Yoruba")]
        YO,
        
        [Description("Zhuang")]
        ZA,
        
        [Description("Zulu")]
        ZU,

        /// <summary>
        /// Undefined is last, so its value equals the number of language members, 183, and adding a
        /// language anywhere before it raises that value. Because it is not 0, a field that is
        /// never set holds EN rather than Undefined, so the absence of a language has to be
        /// assigned explicitly.
        /// </summary>
        [Description("Undefined")]
        Undefined,
    }
}
