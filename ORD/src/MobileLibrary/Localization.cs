/*
 * Supplies user-facing text in Turkish, Russian or English. The language is picked once from the
 * culture of the running thread, and a static property can change it later. Strings sit in private
 * static dictionaries keyed by a two-letter culture code, grouped into nested sealed classes by
 * screen or feature. Each public accessor passes its dictionary to the shared
 * GetCurrentTranslation lookup, which tries the current code, then the default code, then any
 * entry, then a fixed message. Accessors that take a parameter run the chosen template through
 * string.Format. The lookup reads CurrentCultureCode on every call, so changing it affects all
 * later calls without rebuilding any dictionary.
 */
using System;
using System.Collections.Generic;

using System.Linq;

using System.Threading;

namespace MobileLibrary
{
    /// <summary>
    /// Static-only container: all state is the CurrentCultureCode property plus the dictionaries in
    /// the nested classes. Nested classes can use the private constants and the private
    /// GetCurrentTranslation helper because C# gives nested types access to the private members of
    /// the type that encloses them.
    /// </summary>
    public sealed class Localization
    {
        /// <summary>
        /// Holds the same value as EnglishCultureCode, so a dictionary can hold only one of the two
        /// keys. Listing both in one collection initializer adds "en" twice, and Dictionary.Add
        /// then throws ArgumentException. The nested class's type initializer would then fail, and
        /// every accessor of that class would throw TypeInitializationException.
        /// </summary>
        private const string DefaultCultureCode = "en"; // i.e. no translation found, fall back to this.
        /// <summary>
        /// Used only by the static constructor to recognise an English thread culture. The
        /// dictionaries store English text under DefaultCultureCode, which resolves to the same
        /// key.
        /// </summary>
        private const string EnglishCultureCode = "en";
        /// <summary>
        /// Serves both as the value the static constructor matches against TwoLetterISOLanguageName
        /// and as the dictionary key for Turkish text, so the two uses must keep the same spelling.
        /// </summary>
        private const string TurkishCultureCode = "tr";
        /// <summary>
        /// Like TurkishCultureCode, this doubles as the culture match value and the dictionary key.
        /// If it is renamed to a different code, devices whose culture is Russian will fall through
        /// to English text.
        /// </summary>
        private const string RussianCultureCode = "ru";

        /// <summary>
        /// Read by GetCurrentTranslation on every lookup, so assigning it switches the language of
        /// all later accessor calls in the process. Matching is ordinal and case-sensitive,
        /// following Dictionary's default comparer. For example, "tr" selects Turkish, but "TR" or
        /// "de" finds no key and falls back to the "en" text. Assigning null makes
        /// Dictionary.ContainsKey throw ArgumentNullException on the next accessor call.
        /// </summary>
        public static string CurrentCultureCode { get; set; }
        
        /// <summary>
        /// Runs once, before the first access to any static member of Localization, and that
        /// includes the first GetCurrentTranslation call made from a nested class. It reads the
        /// culture of whichever thread triggers that first access. Later changes to that thread's
        /// culture are not picked up unless CurrentCultureCode is assigned.
        /// </summary>
        static Localization()
        {
            // Uses CurrentCulture, which governs formatting of numbers and dates, and not
            // CurrentUICulture, so the language follows the formatting culture of the thread.
            System.Globalization.CultureInfo currentCulture = System.Threading.Thread.CurrentThread.CurrentCulture;

            // Only the language part of the culture counts. For example, "tr-TR" gives "tr", so
            // the code is Turkish; "ru-RU" gives "ru", so Russian; "de-DE" gives "de", matches no
            // branch and lands on DefaultCultureCode "en". The English branch and the final else
            // produce the same value.
            if (currentCulture.TwoLetterISOLanguageName == EnglishCultureCode) CurrentCultureCode = EnglishCultureCode;
            else if (currentCulture.TwoLetterISOLanguageName == RussianCultureCode) CurrentCultureCode = RussianCultureCode;
            else if (currentCulture.TwoLetterISOLanguageName == TurkishCultureCode) CurrentCultureCode = TurkishCultureCode;
            else CurrentCultureCode = DefaultCultureCode;
        }

        /// <summary>
        /// Resolves one dictionary to a single string in four steps: the current culture code, then
        /// DefaultCultureCode, then the first stored value, then a fixed English message. It throws
        /// only when handed null; an empty dictionary yields the fixed message. Every dictionary in
        /// these classes has a DefaultCultureCode entry, so for them the result comes from the
        /// first or second step.
        /// </summary>
        private static string GetCurrentTranslation(Dictionary<string, string> languageDictionary)
        {
            // Uses the overload that takes a parameter name and a message, so the exception names
            // "languageDictionary" for whoever catches it.
            if (languageDictionary == null) throw new ArgumentNullException("languageDictionary", "languageDictionary cannot be null");

            // ContainsKey followed by the indexer hashes the key twice; TryGetValue would do it
            // once with the same result. With CurrentCultureCode "tr" and the Common _Yes
            // dictionary this returns "Evet".
            if (languageDictionary.ContainsKey(CurrentCultureCode)) return languageDictionary[CurrentCultureCode];
            // Reached when the current code has no entry, for example after CurrentCultureCode is
            // set to "de". For the Common _Yes dictionary it returns "Yes".
            if (languageDictionary.ContainsKey(DefaultCultureCode)) return languageDictionary[DefaultCultureCode];

            // Taken only for a non-empty dictionary that lacks both the current code and "en". It
            // returns whichever value the dictionary enumerates first, and Dictionary makes no
            // promise about that order.
            if (languageDictionary.Any()) return languageDictionary.Values.First();

            // Returned only for an empty dictionary. Callers get a readable English placeholder
            // instead of an exception or null.
            return "No Translation Found";
        }

        /// <summary>
        /// Shared, screen-independent words such as dialog titles and button captions. Its
        /// dictionaries are built by the class's own static field initializers, which run before
        /// the first use of any Common accessor.
        /// </summary>
        public sealed class Common
        {
            /// <summary>
            /// Its Turkish entry, "Uyarı", is the same text _Attention uses, so in Turkish both
            /// accessors show the same word.
            /// </summary>
            private static Dictionary<string, string> _Warning = new Dictionary<string, string>()
            {
                { TurkishCultureCode, "Uyarı" },
                { DefaultCultureCode, "Warning" },
                { RussianCultureCode, "Предупреждение"}
            };

            /// <summary>
            /// "OK" is stored under both DefaultCultureCode and RussianCultureCode, so English and
            /// Russian resolve to identical text here.
            /// </summary>
            private static Dictionary<string, string> _OK = new Dictionary<string, string>()
            {
                { TurkishCultureCode, "Tamam" },
                { DefaultCultureCode, "OK" },
                { RussianCultureCode, "OK"}
            };

            /// <summary>
            /// Accessed through Error(). This dictionary is separate from the formatted error
            /// messages in VisitFinalize and Login, which add detail text.
            /// </summary>
            private static Dictionary<string, string> _Error = new Dictionary<string, string>()
            {
                { TurkishCultureCode, "Hata" },
                { DefaultCultureCode, "Error" },
                { RussianCultureCode, "Ошибка"}
            };

            private static Dictionary<string, string> _Success = new Dictionary<string, string>()
            {
                { TurkishCultureCode, "Başarılı" },
                { DefaultCultureCode, "Success" },
                { RussianCultureCode, "Успешно"}
            };

            /// <summary>
            /// Each of the three entries ends with an ellipsis, so callers can show the returned
            /// text as-is without adding punctuation.
            /// </summary>
            private static Dictionary<string, string> _PleaseWait = new Dictionary<string, string>()
            {
                { TurkishCultureCode, "Lütfen Bekleyiniz..." },
                { DefaultCultureCode, "Please Wait..." },
                { RussianCultureCode, "Пожалуйста, подождите..."}
            };

            private static Dictionary<string, string> _Today = new Dictionary<string, string>()
            {
                { TurkishCultureCode, "Bugün" },
                { DefaultCultureCode, "Today" },
                { RussianCultureCode, "Сегодня"}
            };

            private static Dictionary<string, string> _AllDays = new Dictionary<string, string>()
            {
                { TurkishCultureCode, "Tüm Günler" },
                { DefaultCultureCode, "All Days" },
                { RussianCultureCode, "Все дни"}
            };

            private static Dictionary<string, string> _SelectADay = new Dictionary<string, string>()
            {
                { TurkishCultureCode, "Bir gün seçiniz" },
                { DefaultCultureCode, "Select a day" },
                { RussianCultureCode, "Выбрать день"}
            };

            /// <summary>
            /// Accessed through Attention(). In English and Russian it differs from _Warning, even
            /// though the Turkish texts match.
            /// </summary>
            private static Dictionary<string, string> _Attention = new Dictionary<string, string>()
            {
                { TurkishCultureCode, "Uyarı" },
                { DefaultCultureCode, "Attention" },
                { RussianCultureCode, "Внимание"}
            };

            /// <summary>
            /// Paired with _No below. Each accessor resolves its language independently at call
            /// time.
            /// </summary>
            private static Dictionary<string, string> _Yes = new Dictionary<string, string>()
            {
                { TurkishCultureCode, "Evet" },
                { DefaultCultureCode, "Yes" },
                { RussianCultureCode, "Да"}
            };

            private static Dictionary<string, string> _No = new Dictionary<string, string>()
            {
                { TurkishCultureCode, "Hayır" },
                { DefaultCultureCode, "No" },
                { RussianCultureCode, "Нет"}
            };

            /// <summary>
            /// Accessed through Cancel(). Its entries follow the usual Turkish, default, Russian
            /// layout.
            /// </summary>
            private static Dictionary<string, string> _Cancel = new Dictionary<string, string>()
            {
                { TurkishCultureCode, "İptal" },
                { DefaultCultureCode, "Cancel" },
                { RussianCultureCode, "Отмена"}
            };

            private static Dictionary<string, string> _Confirm = new Dictionary<string, string>()
            {
                { TurkishCultureCode, "Onay" },
                { DefaultCultureCode, "Confirm" },
                { RussianCultureCode, "Подтвердить"}
            };

            /// <summary>
            /// Each accessor does no caching and re-runs the lookup on every call, so text fetched
            /// before CurrentCultureCode changes stays in the old language, while text fetched
            /// after it changes follows the new one.
            /// </summary>
            public static string Warning() { return GetCurrentTranslation(_Warning); }
            public static string OK() { return GetCurrentTranslation(_OK); }
            public static string Error() { return GetCurrentTranslation(_Error); }
            public static string Success() { return GetCurrentTranslation(_Success); }
            public static string PleaseWait() { return GetCurrentTranslation(_PleaseWait); }
            public static string Today() { return GetCurrentTranslation(_Today); }
            /// <summary>
            /// AllDays and SelectADay below read separate dictionaries from Today, so changing one
            /// label's text leaves the others as they are.
            /// </summary>
            public static string AllDays() { return GetCurrentTranslation(_AllDays); }
            public static string SelectADay() { return GetCurrentTranslation(_SelectADay); }
            public static string Attention() { return GetCurrentTranslation(_Attention); }
            public static string Yes() { return GetCurrentTranslation(_Yes); }
            public static string No() { return GetCurrentTranslation(_No); }
            public static string Cancel() { return GetCurrentTranslation(_Cancel); }
            /// <summary>
            /// Last of the Common accessors. A new Common string needs both a dictionary field and
            /// an accessor like these, since the dictionaries are private.
            /// </summary>
            public static string Confirm() { return GetCurrentTranslation(_Confirm); }
        }

        /// <summary>
        /// Text for ending a visit. It holds one formatted message that takes a caller-supplied
        /// detail and one plain prompt.
        /// </summary>
        public sealed class VisitFinalize
        {
            /// <summary>
            /// Each of the three entries contains exactly one {0} placeholder, which FinalizeError
            /// fills. A translation added later needs the placeholder too, or the detail text is
            /// silently dropped; a stray "{" or "}" would make string.Format throw FormatException.
            /// </summary>
            private static Dictionary<string, string> _FinalizeError = new Dictionary<string, string>()
            {
                { TurkishCultureCode, "Ziyaret sonlandırılırken bir hata oluştu: {0}" },
                { DefaultCultureCode, "While finalizing the visit encountered an error: {0}" },
                { RussianCultureCode, "While finalizing the visit encountered an error: {0}" }
            };

            /// <summary>
            /// Accessed through NoSalesWarning(). It is returned unformatted, so braces in it would
            /// print literally.
            /// </summary>
            private static Dictionary<string, string> _NoSalesWarning = new Dictionary<string, string>()
            {
                { TurkishCultureCode, "Satış yapılamama nedenini seçiniz" },
                { DefaultCultureCode, "Please select a reason for sales failure" },
                { RussianCultureCode, "Выберите причину несовершения продажи"}
            };

            /// <summary>
            /// Selects the template first, then formats it. For example, with CurrentCultureCode
            /// "tr" and errorMessage "timeout" it returns "Ziyaret sonlandırılırken bir hata
            /// oluştu: timeout". A null errorMessage is formatted as an empty string, leaving the
            /// text ending in ": ".
            /// </summary>
            public static string FinalizeError(string errorMessage) { return string.Format(GetCurrentTranslation(_FinalizeError), errorMessage); }
            public static string NoSalesWarning() { return GetCurrentTranslation(_NoSalesWarning); }
        }

        /// <summary>
        /// Labels, info captions, action names and status messages for the customer search screen.
        /// Its _VisitStart and _Title are separate dictionaries from the same-named fields in Main,
        /// Order, Survey and Sync, so each is edited independently.
        /// </summary>
        public sealed class CustomerSearch
        {
            private static Dictionary<string, string> _Title = new Dictionary<string, string>()
            {
                { TurkishCultureCode, "Müşteri Arama" },
                { DefaultCultureCode, "Customer Search" },
                { RussianCultureCode, "Customer Search"}
            };

            /// <summary>
            /// This is not the dictionary that Main.VisitStart() reads. The two classes store
            /// different English wording: "Visit Start" here and "Start Visit" there.
            /// </summary>
            private static Dictionary<string, string> _VisitStart = new Dictionary<string, string>()
            {
                { TurkishCultureCode, "Ziyareti Başlat" },
                { DefaultCultureCode, "Visit Start" },
                { RussianCultureCode, "Visit Start"}
            };

            private static Dictionary<string, string> _NoCustomerSelected = new Dictionary<string, string>()
            {
                { TurkishCultureCode, "Hiçbir müşteri seçili değil" },
                { DefaultCultureCode, "No customer selected" },
                { RussianCultureCode, "No customer selected"}
            };

            /// <summary>
            /// The longest message here, returned unformatted. The "&gt;" characters in "Settings
            /// &gt; Location Services" are plain text, and the line breaks depend on whatever
            /// control displays it.
            /// </summary>
            private static Dictionary<string, string> _UnableToStartVisit_NoCoordinates = new Dictionary<string, string>()
            {
                { TurkishCultureCode, "Koordinat bilgisi alınamadığından ziyaret başlatılamıyor. Cihazınızda Ayarlar > Konum Servisleri'nin aktif olup olmadığını kontrol ediniz. Eğer Koordinat Servisleri açık olduğu halde bu hatayı alıyorsanız, açık bir alana çıkarak tekrar deneyiniz." },
                { DefaultCultureCode, "Unable to start visit, because no coordinate data received yet. Please ensure your Location Services activated on device (Settings > Location Services). If you get this error while your settings is on, change your location that GPS able to works fine and try again." },
                { RussianCultureCode, "Unable to start visit, because no coordinate data received yet. Please ensure your Location Services activated on device (Settings > Location Services). If you get this error while your settings is on, change your location that GPS able to works fine and try again."}
            };

            /// <summary>
            /// The fields prefixed Info_ are each read by the accessor of the same name. The prefix
            /// groups them only by name; no code here treats them as a set.
            /// </summary>
            private static Dictionary<string, string> _Info_CustomerID = new Dictionary<string, string>()
            {
                { TurkishCultureCode, "Müşteri ID" },
                { DefaultCultureCode, "Customer ID" },
                { RussianCultureCode, "Customer ID"}
            };

            private static Dictionary<string, string> _Info_Title = new Dictionary<string, string>()
            {
                { TurkishCultureCode, "Ünvan" },
                { DefaultCultureCode, "Title" },
                { RussianCultureCode, "Title"}
            };

            private static Dictionary<string, string> _Info_Signboard = new Dictionary<string, string>()
            {
                { TurkishCultureCode, "Tabela" },
                { DefaultCultureCode, "Signboard" },
                { RussianCultureCode, "Signboard"}
            };

            private static Dictionary<string, string> _Info_Channel = new Dictionary<string, string>()
            {
                { TurkishCultureCode, "Kanal" },
                { DefaultCultureCode, "Channel" },
                { RussianCultureCode, "Channel"}
            };

            private static Dictionary<string, string> _Info_Telephone = new Dictionary<string, string>()
            {
                { TurkishCultureCode, "Telefon" },
                { DefaultCultureCode, "Phone" },
                { RussianCultureCode, "Phone"}
            };

            private static Dictionary<string, string> _Info_Address = new Dictionary<string, string>()
            {
                { TurkishCultureCode, "Adres" },
                { DefaultCultureCode, "Address" },
                { RussianCultureCode, "Address"}
            };

            private static Dictionary<string, string> _CustomersLoading = new Dictionary<string, string>()
            {
                { TurkishCultureCode, "Müşteriler yükleniyor..." },
                { DefaultCultureCode, "Customers loading..." },
                { RussianCultureCode, "Customers loading..."}
            };

            /// <summary>
            /// The fields prefixed Actions_ follow the same one-dictionary-one-accessor pattern as
            /// the Info_ fields above.
            /// </summary>
            private static Dictionary<string, string> _Actions_SalesHistory = new Dictionary<string, string>()
            {
                { TurkishCultureCode, "Satış Geçmişi" },
                { DefaultCultureCode, "Sales History" },
                { RussianCultureCode, "Sales History"}
            };

            private static Dictionary<string, string> _Actions_Messages = new Dictionary<string, string>()
            {
                { TurkishCultureCode, "Mesajlar" },
                { DefaultCultureCode, "Messages" },
                { RussianCultureCode, "Messages"}
            };

            private static Dictionary<string, string> _Actions_Multimedia = new Dictionary<string, string>()
            {
                { TurkishCultureCode, "Multimedya" },
                { DefaultCultureCode, "Multimedia" },
                { RussianCultureCode, "Multimedia"}
            };

            private static Dictionary<string, string> _Actions_AccountingHistory = new Dictionary<string, string>()
            {
                { TurkishCultureCode, "Hesap Geçmişi" },
                { DefaultCultureCode, "Accounting History" },
                { RussianCultureCode, "Accounting History"}
            };

            /// <summary>
            /// Accessors for the dictionaries above, listed in the same order as the fields. Each
            /// one reads the matching field of this class, not a same-named field elsewhere.
            /// </summary>
            public static string Title() { return GetCurrentTranslation(_Title); }
            public static string VisitStart() { return GetCurrentTranslation(_VisitStart); }
            public static string NoCustomerSelected() { return GetCurrentTranslation(_NoCustomerSelected); }
            public static string UnableToStartVisit_NoCoordinates() { return GetCurrentTranslation(_UnableToStartVisit_NoCoordinates); }
            public static string Info_CustomerID() { return GetCurrentTranslation(_Info_CustomerID); }
            public static string Info_Title() { return GetCurrentTranslation(_Info_Title); }
            public static string Info_Signboard() { return GetCurrentTranslation(_Info_Signboard); }
            public static string Info_Channel() { return GetCurrentTranslation(_Info_Channel); }
            public static string Info_Telephone() { return GetCurrentTranslation(_Info_Telephone); }
            public static string Info_Address() { return GetCurrentTranslation(_Info_Address); }
            /// <summary>
            /// Accessed under the name CustomersLoading. It reads the _CustomersLoading dictionary,
            /// whose entries end with an ellipsis.
            /// </summary>
            public static string CustomersLoading() { return GetCurrentTranslation(_CustomersLoading); }
            public static string Actions_SalesHistory() { return GetCurrentTranslation(_Actions_SalesHistory); }
            public static string Actions_Messages() { return GetCurrentTranslation(_Actions_Messages); }
            public static string Actions_Multimedia() { return GetCurrentTranslation(_Actions_Multimedia); }
            public static string Actions_AccountingHistory() { return GetCurrentTranslation(_Actions_AccountingHistory); }
        }

        /// <summary>
        /// Text for the login screen, including a formatted error for database setup and a
        /// clear-user-info confirmation flow.
        /// </summary>
        public sealed class Login
        {
            private static Dictionary<string, string> _Username = new Dictionary<string, string>()
            {
                { TurkishCultureCode, "Kullanıcı adı" },
                { DefaultCultureCode, "Username" },
                { RussianCultureCode, "Username" }
            };

            private static Dictionary<string, string> _Password = new Dictionary<string, string>()
            {
                { TurkishCultureCode, "Şifre" },
                { DefaultCultureCode, "Password" },
                { RussianCultureCode, "Password" }
            };

            /// <summary>
            /// Read through the accessor LoginText(). An accessor named Login cannot be declared
            /// here, because C# forbids a member with the same name as its enclosing class.
            /// </summary>
            private static Dictionary<string, string> _LoginText = new Dictionary<string, string>()
            {
                { TurkishCultureCode, "Giriş" },
                { DefaultCultureCode, "Login" },
                { RussianCultureCode, "Login" }
            };

            private static Dictionary<string, string> _WrongPassword = new Dictionary<string, string>()
            {
                { TurkishCultureCode, "Kullanıcı adı veya şifre hatalı!" },
                { DefaultCultureCode, "Username or Password is wrong!" },
                { RussianCultureCode, "Username or Password is wrong!" }
            };

            /// <summary>
            /// Each of its three entries carries one {0}, which DatabaseCreateError fills with the
            /// error detail. This is the only formatted template in Login.
            /// </summary>
            private static Dictionary<string, string> _DatabaseCreateError = new Dictionary<string, string>()
            {
                { TurkishCultureCode, "Veritabanı oluşturulurken bir hata meydana geldi: {0}" },
                { DefaultCultureCode, "Error occured while creating database tables: {0}" },
                { RussianCultureCode, "Error occured while creating database tables: {0}" }
            };

            private static Dictionary<string, string> _UserInfoClearSuccess = new Dictionary<string, string>()
            {
                { TurkishCultureCode, "Kullanıcı bilgileri başarıyla temizlendi!" },
                { DefaultCultureCode, "User info cleared successfully!" },
                { RussianCultureCode, "User info cleared successfully!" }
            };

            private static Dictionary<string, string> _ExistingUserInfoClearing = new Dictionary<string, string>()
            {
                { TurkishCultureCode, "Kayıtlı kullanıcı bilgileri temizleniyor..." },
                { DefaultCultureCode, "Existing user info clearing..." },
                { RussianCultureCode, "Existing user info clearing..." }
            };

            private static Dictionary<string, string> _ClearUserInfo = new Dictionary<string, string>()
            {
                { TurkishCultureCode, "Kullanıcı bilgilerini temizle" },
                { DefaultCultureCode, "Clear user info" },
                { RussianCultureCode, "Clear user info" }
            };

            /// <summary>
            /// A question meant for a confirmation prompt. The answer captions come from
            /// Common.Yes() and Common.No(), which resolve their language separately.
            /// </summary>
            private static Dictionary<string, string> _ClearUserInfoConfirmation = new Dictionary<string, string>()
            {
                { TurkishCultureCode, "Kayıtlı kullanıcı bilgilerini silmek istediğinizden emin misiniz?" },
                { DefaultCultureCode, "Are you sure you want to clear existing user info?" },
                { RussianCultureCode, "Are you sure you want to clear existing user info?" }
            };

            public static string Username() { return GetCurrentTranslation(_Username); }
            public static string Password() { return GetCurrentTranslation(_Password); }
            public static string LoginText() { return GetCurrentTranslation(_LoginText); }
            public static string WrongPassword() { return GetCurrentTranslation(_WrongPassword); }
            /// <summary>
            /// Works the same way as VisitFinalize.FinalizeError. For example, under "en" with
            /// errorMessage "disk full" the result is "Error occured while creating database
            /// tables: disk full".
            /// </summary>
            public static string DatabaseCreateError(string errorMessage) { return string.Format(GetCurrentTranslation(_DatabaseCreateError), errorMessage); }
            public static string UserInfoClearSuccess() { return GetCurrentTranslation(_UserInfoClearSuccess); }
            public static string ExistingUserInfoClearing() { return GetCurrentTranslation(_ExistingUserInfoClearing); }
            public static string ClearUserInfo() { return GetCurrentTranslation(_ClearUserInfo); }
            public static string ClearUserInfoConfirmation() { return GetCurrentTranslation(_ClearUserInfoConfirmation); }
        }

        /// <summary>
        /// Main-menu item captions and the menu title. Several share names with nested classes
        /// (Order, Survey, Sync), but inside this class those names refer to the accessors declared
        /// here.
        /// </summary>
        public sealed class Main
        {
            /// <summary>
            /// Separate from CustomerSearch._VisitStart. Its English entry reads "Start Visit" and
            /// its Russian entry is a full translation.
            /// </summary>
            private static Dictionary<string, string> _VisitStart = new Dictionary<string, string>()
            {
                { TurkishCultureCode, "Ziyaret Başlat" },
                { DefaultCultureCode, "Start Visit" },
                { RussianCultureCode, "Начать визит"}
            };

            private static Dictionary<string, string> _VisitFinalize = new Dictionary<string, string>()
            {
                { TurkishCultureCode, "Ziyaret Sonlandır" },
                { DefaultCultureCode, "Finish Visit" },
                { RussianCultureCode, "Завершить визит"}
            };

            private static Dictionary<string, string> _CustomerInventory = new Dictionary<string, string>()
            {
                { TurkishCultureCode, "Müşteri Stokları" },
                { DefaultCultureCode, "Customer Inventory" },
                { RussianCultureCode, "Остатки клиента"}
            };

            /// <summary>
            /// Read by Main.Order(). Inside Localization, the bare name Order means the nested
            /// class, so callers outside write Localization.Main.Order() to reach this method.
            /// </summary>
            private static Dictionary<string, string> _Order = new Dictionary<string, string>()
            {
                { TurkishCultureCode, "Sipariş" },
                { DefaultCultureCode, "Order" },
                { RussianCultureCode, "Заказ"}
            };

            private static Dictionary<string, string> _Survey = new Dictionary<string, string>()
            {
                { TurkishCultureCode, "Anket" },
                { DefaultCultureCode, "Survey" },
                { RussianCultureCode, "Анкета"}
            };

            private static Dictionary<string, string> _CustomerInfo = new Dictionary<string, string>()
            {
                { TurkishCultureCode, "Müşteri Bilgisi" },
                { DefaultCultureCode, "Customer Info" },
                { RussianCultureCode, "Информация клиентов"}
            };

            /// <summary>
            /// The Turkish and English entries differ only in the case of "MEM"/"Mem", so the
            /// casing shown depends on the chosen language.
            /// </summary>
            private static Dictionary<string, string> _MemAudit = new Dictionary<string, string>()
            {
                { TurkishCultureCode, "MEM Audit" },
                { DefaultCultureCode, "Mem Audit" },
                { RussianCultureCode, "MEM аудит"}
            };

            private static Dictionary<string, string> _Reports = new Dictionary<string, string>()
            {
                { TurkishCultureCode, "Raporlar" },
                { DefaultCultureCode, "Reports" },
                { RussianCultureCode, "Отчеты"}
            };

            private static Dictionary<string, string> _Messages = new Dictionary<string, string>()
            {
                { TurkishCultureCode, "Mesajlar" },
                { DefaultCultureCode, "Messages" },
                { RussianCultureCode, "Сообщения"}
            };

            /// <summary>
            /// Read by Main.Sync(), which is distinct from the nested Sync class and its _Title
            /// dictionary, whose English text is also "Sync".
            /// </summary>
            private static Dictionary<string, string> _Sync = new Dictionary<string, string>()
            {
                { TurkishCultureCode, "Senkronizasyon" },
                { DefaultCultureCode, "Sync" },
                { RussianCultureCode, "синхронизировать"}
            };

            private static Dictionary<string, string> _Settings = new Dictionary<string, string>()
            {
                { TurkishCultureCode, "Ayarlar" },
                { DefaultCultureCode, "Settings" },
                { RussianCultureCode, "Настройки"}
            };

            private static Dictionary<string, string> _Title = new Dictionary<string, string>()
            {
                { TurkishCultureCode, "Ana Menü" },
                { DefaultCultureCode, "Main Menu" },
                { RussianCultureCode, "Главное Меню"}
            };

            /// <summary>
            /// Menu caption accessors. Each looks up the current code when called, so a menu built
            /// after CurrentCultureCode changes shows the new language.
            /// </summary>
            public static string VisitStart() { return GetCurrentTranslation(_VisitStart); }
            public static string VisitFinalize() { return GetCurrentTranslation(_VisitFinalize); }
            public static string CustomerInventory() { return GetCurrentTranslation(_CustomerInventory); }
            public static string Order() { return GetCurrentTranslation(_Order); }
            public static string Survey() { return GetCurrentTranslation(_Survey); }
            public static string CustomerInfo() { return GetCurrentTranslation(_CustomerInfo); }
            public static string MemAudit() { return GetCurrentTranslation(_MemAudit); }
            public static string Reports() { return GetCurrentTranslation(_Reports); }
            public static string Messages() { return GetCurrentTranslation(_Messages); }
            public static string Sync() { return GetCurrentTranslation(_Sync); }
            public static string Settings() { return GetCurrentTranslation(_Settings); }
            /// <summary>
            /// Main.Title() reads the _Title declared in Main, not the _Title of CustomerSearch,
            /// Order, Survey or Sync.
            /// </summary>
            public static string Title() { return GetCurrentTranslation(_Title); }
        }

        /// <summary>
        /// Text for the order screen: the title, validation messages, total captions and one
        /// formatted minimum-amount message.
        /// </summary>
        public sealed class Order
        {
            private static Dictionary<string, string> _ShipmentDate = new Dictionary<string, string>()
            {
                { TurkishCultureCode, "Yükleme Tarihi" },
                { DefaultCultureCode, "Shipment Date" },
                { RussianCultureCode, "Shipment Date"}
            };

            private static Dictionary<string, string> _Title = new Dictionary<string, string>()
            {
                { TurkishCultureCode, "Sipariş" },
                { DefaultCultureCode, "Order" },
                { RussianCultureCode, "Order"}
            };

            /// <summary>
            /// Returned unformatted for an exit confirmation, with answer captions taken from
            /// Common as needed.
            /// </summary>
            private static Dictionary<string, string> _UnsavedOrderConfirm = new Dictionary<string, string>()
            {
                { TurkishCultureCode, "Kaydedilmemiş sipariş bulunmakta. Bu siparişi kaydetmeden çıkmak istediğinizden emin misiniz?" },
                { DefaultCultureCode, "There is an order that is unsaved. Are you sure you want to exit without saving this order?" },
                { RussianCultureCode, "There is an order that is unsaved. Are you sure you want to exit without saving this order?"}
            };

            private static Dictionary<string, string> _MissingProduct = new Dictionary<string, string>()
            {
                { TurkishCultureCode, "Siparişe hiç ürün girilmemiş." },
                { DefaultCultureCode, "No products entered to order." },
                { RussianCultureCode, "No products entered to order."}
            };

            private static Dictionary<string, string> _MissingSignature = new Dictionary<string, string>()
            {
                { TurkishCultureCode, "İmza eksik ya da çok küçük, lütfen belgeyi imzalayınız." },
                { DefaultCultureCode, "Signature is missing or too small, please sign the document." },
                { RussianCultureCode, "Signature is missing or too small, please sign the document."}
            };

            /// <summary>
            /// Only the message text lives here. Comparing the shipment date against today is left
            /// to the caller.
            /// </summary>
            private static Dictionary<string, string> _WrongShipmentDate = new Dictionary<string, string>()
            {
                { TurkishCultureCode, "Yükleme tarihi bugünden eski olamaz!" },
                { DefaultCultureCode, "Shipment date can not be older than today!" },
                { RussianCultureCode, "Shipment date can not be older than today!"}
            };

            /// <summary>
            /// Each of its three entries carries one {0}, which MinimumAmountNotReached fills with
            /// the amount string.
            /// </summary>
            private static Dictionary<string, string> _MinimumAmountNotReached = new Dictionary<string, string>()
            {
                { TurkishCultureCode, "Bu müşteri için en az {0} tutarında sipariş almanız gerekiyor." },
                { DefaultCultureCode, "You have to get at least {0} order from this customer" },
                { RussianCultureCode, "You have to get at least {0} order from this customer"}
            };

            /// <summary>
            /// Gross, Discount, Tax and Total below are captions only; none of them computes a
            /// value. The Turkish text for _Tax is "KDV".
            /// </summary>
            private static Dictionary<string, string> _Gross = new Dictionary<string, string>()
            {
                { TurkishCultureCode, "Brüt" },
                { DefaultCultureCode, "Gross" },
                { RussianCultureCode, "Gross"}
            };

            private static Dictionary<string, string> _Discount = new Dictionary<string, string>()
            {
                { TurkishCultureCode, "İndirim" },
                { DefaultCultureCode, "Discount" },
                { RussianCultureCode, "Discount"}
            };

            private static Dictionary<string, string> _Tax = new Dictionary<string, string>()
            {
                { TurkishCultureCode, "KDV" },
                { DefaultCultureCode, "Tax" },
                { RussianCultureCode, "Tax"}
            };

            private static Dictionary<string, string> _Total = new Dictionary<string, string>()
            {
                { TurkishCultureCode, "Toplam" },
                { DefaultCultureCode, "Total" },
                { RussianCultureCode, "Total"}
            };

            /// <summary>
            /// The only Order entry, besides _FreeOfCharge in ORD, whose Russian text differs from
            /// the English.
            /// </summary>
            private static Dictionary<string, string> _NewOrder = new Dictionary<string, string>()
            {
                { TurkishCultureCode, "Yeni Sipariş" },
                { DefaultCultureCode, "New Order" },
                { RussianCultureCode, "Новый Заказ"}
            };

            public static string ShipmentDate() { return GetCurrentTranslation(_ShipmentDate); }
            public static string Title() { return GetCurrentTranslation(_Title); }
            public static string UnsavedOrderConfirm() { return GetCurrentTranslation(_UnsavedOrderConfirm); }
            public static string MissingProduct() { return GetCurrentTranslation(_MissingProduct); }
            public static string MissingSignature() { return GetCurrentTranslation(_MissingSignature); }
            public static string WrongShipmentDate() { return GetCurrentTranslation(_WrongShipmentDate); }
            /// <summary>
            /// Takes the amount as an already formatted string, so the number format comes from the
            /// caller and not from CurrentCultureCode. For example, under "en" with "500.00" the
            /// result is "You have to get at least 500.00 order from this customer".
            /// </summary>
            public static string MinimumAmountNotReached(string amount) { return string.Format(GetCurrentTranslation(_MinimumAmountNotReached), amount); }
            public static string Gross() { return GetCurrentTranslation(_Gross); }
            public static string Discount() { return GetCurrentTranslation(_Discount); }
            public static string Tax() { return GetCurrentTranslation(_Tax); }
            public static string Total() { return GetCurrentTranslation(_Total); }
            /// <summary>
            /// Last Order accessor. NewOrder reads _NewOrder and shares no dictionary with Title or
            /// Main.Order.
            /// </summary>
            public static string NewOrder() { return GetCurrentTranslation(_NewOrder); }
        }

        /// <summary>
        /// Title and unsaved-answers confirmation for the survey screen. It holds two dictionaries
        /// read by two accessors.
        /// </summary>
        public sealed class Survey
        {
            private static Dictionary<string, string> _Title = new Dictionary<string, string>()
            {
                { TurkishCultureCode, "Anket" },
                { DefaultCultureCode, "Survey" },
                { RussianCultureCode, "Survey"}
            };

            /// <summary>
            /// An unformatted question like Order._UnsavedOrderConfirm, kept as its own dictionary
            /// so the two texts can change independently.
            /// </summary>
            private static Dictionary<string, string> _UnsavedSurveyConfirm = new Dictionary<string, string>()
            {
                { TurkishCultureCode, "Kaydedilmemiş anket cevapları bulunmakta. Kaydetmeden çıkmak istediğinizden emin misiniz?" },
                { DefaultCultureCode, "There are survey answers that are unsaved. Are you sure you want to exit without saving these answers?" },
                { RussianCultureCode, "There are survey answers that are unsaved. Are you sure you want to exit without saving these answers?"}
            };

            public static string Title() { return GetCurrentTranslation(_Title); }
            public static string UnsavedSurveyConfirm() { return GetCurrentTranslation(_UnsavedSurveyConfirm); }
        }

        /// <summary>
        /// Text for the sync screen: mode captions, a step-by-step progress status sequence and
        /// pre-check warnings.
        /// </summary>
        public sealed class Sync
        {
            private static Dictionary<string, string> _Title = new Dictionary<string, string>()
            {
                { TurkishCultureCode, "Senkronizasyon" },
                { DefaultCultureCode, "Sync" },
                { RussianCultureCode, "Sync"}
            };

            /// <summary>
            /// Accessed through ServerUrl(), which returns only the caption; no address is stored
            /// here.
            /// </summary>
            private static Dictionary<string, string> _ServerUrl = new Dictionary<string, string>()
            {
                { TurkishCultureCode, "Sunucu adresi" },
                { DefaultCultureCode, "Server URL" },
                { RussianCultureCode, "Server URL"}
            };

            /// <summary>
            /// The field names say receive and send, but the English texts are "Download" and
            /// "Upload". Callers get whatever the dictionary holds, not the field name.
            /// </summary>
            private static Dictionary<string, string> _ReceiveData = new Dictionary<string, string>()
            {
                { TurkishCultureCode, "Veri Al" },
                { DefaultCultureCode, "Download" },
                { RussianCultureCode, "Download"}
            };

            private static Dictionary<string, string> _SendData = new Dictionary<string, string>()
            {
                { TurkishCultureCode, "Veri Gönder" },
                { DefaultCultureCode, "Upload" },
                { RussianCultureCode, "Upload"}
            };

            private static Dictionary<string, string> _StartProcess = new Dictionary<string, string>()
            {
                { TurkishCultureCode, "İşlemi Başlat" },
                { DefaultCultureCode, "Start Process" },
                { RussianCultureCode, "Start Process"}
            };

            /// <summary>
            /// The fields prefixed ProcessStatus_ form the progress texts. Each is independent, and
            /// any display order is set by the caller, not by this class.
            /// </summary>
            private static Dictionary<string, string> _ProcessStatus_DeletingOldData = new Dictionary<string, string>()
            {
                { TurkishCultureCode, "Eski veriler temizleniyor" },
                { DefaultCultureCode, "Deleting old data" },
                { RussianCultureCode, "Deleting old data"}
            };

            private static Dictionary<string, string> _ProcessStatus_InitializingConnection = new Dictionary<string, string>()
            {
                { TurkishCultureCode, "Bağlantı kuruluyor" },
                { DefaultCultureCode, "Initializing connection" },
                { RussianCultureCode, "Initializing connection"}
            };

            private static Dictionary<string, string> _ProcessStatus_ReceivingData = new Dictionary<string, string>()
            {
                { TurkishCultureCode, "Veri alınıyor" },
                { DefaultCultureCode, "Receiving data" },
                { RussianCultureCode, "Receiving data"}
            };

            private static Dictionary<string, string> _ProcessStatus_ProcessingData = new Dictionary<string, string>()
            {
                { TurkishCultureCode, "Veri İşleniyor" },
                { DefaultCultureCode, "Processing data" },
                { RussianCultureCode, "Processing data"}
            };

            private static Dictionary<string, string> _ProcessStatus_RefreshingCache = new Dictionary<string, string>()
            {
                { TurkishCultureCode, "Öncebellek temizleniyor" },
                { DefaultCultureCode, "Refreshing cache" },
                { RussianCultureCode, "Refreshing cache"}
            };

            private static Dictionary<string, string> _ProcessStatus_Done = new Dictionary<string, string>()
            {
                { TurkishCultureCode, "İşlem tamamlandı" },
                { DefaultCultureCode, "Done" },
                { RussianCultureCode, "Done"}
            };

            /// <summary>
            /// Accessed through TransferFinishedSuccessfully(). It is separate from
            /// _ProcessStatus_Done, so the two messages can differ per language.
            /// </summary>
            private static Dictionary<string, string> _TransferFinishedSuccessfully = new Dictionary<string, string>()
            {
                { TurkishCultureCode, "Transfer işelemi başarıyla tamamlandı" },
                { DefaultCultureCode, "Data transfer finished successfully" },
                { RussianCultureCode, "Data transfer finished successfully"}
            };

            private static Dictionary<string, string> _SelectProcessType = new Dictionary<string, string>()
            {
                { TurkishCultureCode, "Lütfen yukarıdan işlem tipini seçin" },
                { DefaultCultureCode, "Please select process type above" },
                { RussianCultureCode, "Please select process type above"}
            };

            /// <summary>
            /// _VisitExists and _UnsentDataExists hold message text only; detecting an open visit
            /// or unsent data is done elsewhere.
            /// </summary>
            private static Dictionary<string, string> _VisitExists = new Dictionary<string, string>()
            {
                { TurkishCultureCode, "Devam eden bir ziyaret mevcut." },
                { DefaultCultureCode, "There is a going on visit!" },
                { RussianCultureCode, "There is a going on visit!"}
            };

            private static Dictionary<string, string> _UnsentDataExists = new Dictionary<string, string>()
            {
                { TurkishCultureCode, "Gönderilmemiş veriler mevcut" },
                { DefaultCultureCode, "Device contains unsent data" },
                { RussianCultureCode, "Device contains unsent data"}
            };

            /// <summary>
            /// Sync accessors. Sync.Title() reads this class's _Title, not Main._Sync, even though
            /// their English texts match.
            /// </summary>
            public static string Title() { return GetCurrentTranslation(_Title); }
            public static string ServerUrl() { return GetCurrentTranslation(_ServerUrl); }
            public static string ReceiveData() { return GetCurrentTranslation(_ReceiveData); }
            public static string SendData() { return GetCurrentTranslation(_SendData); }
            public static string StartProcess() { return GetCurrentTranslation(_StartProcess); }
            /// <summary>
            /// The ProcessStatus_ accessors resolve their language at call time, so a long sync
            /// keeps the language it started in only if CurrentCultureCode stays unchanged
            /// meanwhile.
            /// </summary>
            public static string ProcessStatus_DeletingOldData() { return GetCurrentTranslation(_ProcessStatus_DeletingOldData); }
            public static string ProcessStatus_InitializingConnection() { return GetCurrentTranslation(_ProcessStatus_InitializingConnection); }
            public static string ProcessStatus_ReceivingData() { return GetCurrentTranslation(_ProcessStatus_ReceivingData); }
            public static string ProcessStatus_ProcessingData() { return GetCurrentTranslation(_ProcessStatus_ProcessingData); }
            public static string ProcessStatus_RefreshingCache() { return GetCurrentTranslation(_ProcessStatus_RefreshingCache); }
            public static string ProcessStatus_Done() { return GetCurrentTranslation(_ProcessStatus_Done); }
            public static string TransferFinishedSuccessfully() { return GetCurrentTranslation(_TransferFinishedSuccessfully); }
            public static string SelectProcessType() { return GetCurrentTranslation(_SelectProcessType); }
            public static string VisitExists() { return GetCurrentTranslation(_VisitExists); }
            public static string UnsentDataExists() { return GetCurrentTranslation(_UnsentDataExists); }
        }

        /// <summary>
        /// Captions for the report screens: KPI labels, column captions prefixed Caption, report
        /// names prefixed Name, filter labels and status messages. It holds more dictionaries than
        /// any other class here, and each has its own accessor below.
        /// </summary>
        public sealed class Report
        {
            /// <summary>
            /// The first five fields are visit-count labels, read by VisitScheduled through
            /// EffectiveVisitUnscheduled.
            /// </summary>
            private static Dictionary<string, string> _VisitScheduled = new Dictionary<string, string>()
            {
                { TurkishCultureCode, "Planlı Ziyaret Sayısı" },
                { DefaultCultureCode, "Visit Scheduled" },
                { RussianCultureCode, "Визитов запланировано"}
            };
            private static Dictionary<string, string> _AllVisitDone = new Dictionary<string, string>()
            {
                { TurkishCultureCode, "Toplam Ziyaret Sayısı" },
                { DefaultCultureCode, "All Visit Done" },
                { RussianCultureCode, "Точек посещено"}
            };
            private static Dictionary<string, string> _AllEffectiveVisits = new Dictionary<string, string>()
            {
                { TurkishCultureCode, "Satış Yapılan Toplam Ziyaret Sayısı" },
                { DefaultCultureCode, "All Effective Visits" },
                { RussianCultureCode, "Эффективных визитов"}
            };
            private static Dictionary<string, string> _EffectiveVisitScheduled = new Dictionary<string, string>()
            {
                { TurkishCultureCode, "Satış Yapılan Planlı Ziyaret Sayısı" },
                { DefaultCultureCode, "Effective Visit Scheduled" },
                { RussianCultureCode, "Эфф. визитов (план.)"}
            };
            private static Dictionary<string, string> _EffectiveVisitUnscheduled = new Dictionary<string, string>()
            {
                { TurkishCultureCode, "Satış Yapılan Plansız Ziyaret Sayısı" },
                { DefaultCultureCode, "Effective Visit Unscheduled" },
                { RussianCultureCode, "Эфф. визитов (внеплан.)"}
            };
            private static Dictionary<string, string> _SuccessRatio = new Dictionary<string, string>()
            {
                { TurkishCultureCode, "Başarı Oranı" },
                { DefaultCultureCode, "Success Ratio" },
                { RussianCultureCode, "Успешность"}
            };
            /// <summary>
            /// _CaptionBrand and _Brand are separate dictionaries with different Russian text, so
            /// CaptionBrand() and Brand() can return different words for the same culture.
            /// </summary>
            private static Dictionary<string, string> _CaptionBrand = new Dictionary<string, string>()
            {
                { TurkishCultureCode, "Marka" },
                { DefaultCultureCode, "Brand" },
                { RussianCultureCode, "Марки"}
            };
            private static Dictionary<string, string> _CaptionCategory = new Dictionary<string, string>()
            {
                { TurkishCultureCode, "Ana Kategori" },
                { DefaultCultureCode, "Main Category" },
                { RussianCultureCode, "Основная категория"}
            };
            private static Dictionary<string, string> _CaptionEffectiveVisits = new Dictionary<string, string>()
            {
                { TurkishCultureCode, "Satış Yapılan Planlı Ziyaret Sayısı" },
                { DefaultCultureCode, "Effective Visits" },
                { RussianCultureCode, "Эффективные визит"}
            };
            private static Dictionary<string, string> _CaptionSuccessRatio = new Dictionary<string, string>()
            {
                { TurkishCultureCode, "Başarı Oranı" },
                { DefaultCultureCode, "Success Ratio" },
                { RussianCultureCode, "Коэффициент успеха"}
            };
            private static Dictionary<string, string> _CaptionSkuCode = new Dictionary<string, string>()
            {
                { TurkishCultureCode, "Ürün No" },
                { DefaultCultureCode, "SKU Code" },
                { RussianCultureCode, "SKU кодекса"}
            };
            private static Dictionary<string, string> _CaptionProductName = new Dictionary<string, string>()
            {
                { TurkishCultureCode, "Ürün Adı" },
                { DefaultCultureCode, "Product Name" },
                { RussianCultureCode, "Наименование продукта"}
            };
            private static Dictionary<string, string> _CaptionQuantity = new Dictionary<string, string>()
            {
                { TurkishCultureCode, "Miktar" },
                { DefaultCultureCode, "Quantity" },
                { RussianCultureCode, "Кол-во"}
            };
            /// <summary>
            /// _CaptionOrderDate and _CaptionInvoiceDate both use "Дата" for Russian, so in Russian
            /// the two captions read the same.
            /// </summary>
            private static Dictionary<string, string> _CaptionOrderDate = new Dictionary<string, string>()
            {
                { TurkishCultureCode, "Sipariş Tarihi" },
                { DefaultCultureCode, "Order Date" },
                { RussianCultureCode, "Дата"}
            };
            private static Dictionary<string, string> _CaptionCustomer = new Dictionary<string, string>()
            {
                { TurkishCultureCode, "Müşteri" },
                { DefaultCultureCode, "Customer" },
                { RussianCultureCode, "Клиент"}
            };
            private static Dictionary<string, string> _CaptionStatus = new Dictionary<string, string>()
            {
                { TurkishCultureCode, "Durum" },
                { DefaultCultureCode, "Statu" },
                { RussianCultureCode, "Статус"}
            };
            /// <summary>
            /// _CaptionTransferStatus and _CaptionProcessedByLegacy include "1C" in their English
            /// and Russian texts, and the Turkish text of the latter does too. The token is kept as
            /// written in every translation.
            /// </summary>
            private static Dictionary<string, string> _CaptionTransferStatus = new Dictionary<string, string>()
            {
                { TurkishCultureCode, "Transfer Durumu" },
                { DefaultCultureCode, "1C Status" },
                { RussianCultureCode, "1C Статус"}
            };
            /// <summary>
            /// Read by CaptionNo(), which is distinct from Common.No(): the Turkish and English
            /// texts coincide as "No", but the two dictionaries hold different words.
            /// </summary>
            private static Dictionary<string, string> _CaptionNo = new Dictionary<string, string>()
            {
                { TurkishCultureCode, "No" },
                { DefaultCultureCode, "No" },
                { RussianCultureCode, "Заказ"}
            };
            private static Dictionary<string, string> _CaptionInvoiceNo = new Dictionary<string, string>()
            {
                { TurkishCultureCode, "Fatura No" },
                { DefaultCultureCode, "Invoice No" },
                { RussianCultureCode, "Док №"}
            };
            private static Dictionary<string, string> _CaptionInvoiceDate = new Dictionary<string, string>()
            {
                { TurkishCultureCode, "Fatura Tarihi" },
                { DefaultCultureCode, "Invoice Date" },
                { RussianCultureCode, "Дата"}
            };
            private static Dictionary<string, string> _CaptionCustomerCode = new Dictionary<string, string>()
            {
                { TurkishCultureCode, "Müşteri No" },
                { DefaultCultureCode, "Customer Code" },
                { RussianCultureCode, "Код"}
            };
            private static Dictionary<string, string> _CaptionAmount = new Dictionary<string, string>()
            {
                { TurkishCultureCode, "Tutar" },
                { DefaultCultureCode, "Amount" },
                { RussianCultureCode, "Сумма"}
            };
            private static Dictionary<string, string> _CaptionProcessedByLegacy = new Dictionary<string, string>()
            {
                { TurkishCultureCode, "1C Durumu" },
                { DefaultCultureCode, "Already in 1C?" },
                { RussianCultureCode, "в 1C?"}
            };
            /// <summary>
            /// From here to _CaptionDropSize, several Turkish entries keep English wording, so
            /// under "tr" these captions match the English ones.
            /// </summary>
            private static Dictionary<string, string> _CaptionRc = new Dictionary<string, string>()
            {
                { TurkishCultureCode, "RCs" },
                { DefaultCultureCode, "RCs" },
                { RussianCultureCode, "RCs"}
            };
            private static Dictionary<string, string> _CaptionTotalMtd = new Dictionary<string, string>()
            {
                { TurkishCultureCode, "Total MTD" },
                { DefaultCultureCode, "Total MTD" },
                { RussianCultureCode, "Всего MTD"}
            };
            private static Dictionary<string, string> _CaptionTotalMtdKg = new Dictionary<string, string>()
            {
                { TurkishCultureCode, "Total MTD in Kg" },
                { DefaultCultureCode, "Total MTD in Kg" },
                { RussianCultureCode, "Всего MTD в кг"}
            };
            private static Dictionary<string, string> _CaptionTotalSalesPlan = new Dictionary<string, string>()
            {
                { TurkishCultureCode, "Total MTD vs Sales Plan" },
                { DefaultCultureCode, "Total MTD vs Sales Plan" },
                { RussianCultureCode, "Всего MTD по сравнению с планом продаж"}
            };
            private static Dictionary<string, string> _CaptionTotalSalesPlanKg = new Dictionary<string, string>()
            {
                { TurkishCultureCode, "Total MTD vs Sales Plan in Kg" },
                { DefaultCultureCode, "Total MTD vs Sales Plan in Kg" },
                { RussianCultureCode, "Всего MTD по сравнению с планом продаж в кг"}
            };
            /// <summary>
            /// The "(%)" is plain text. These strings never pass through string.Format, so the
            /// percent sign needs no escaping and only appears as a label.
            /// </summary>
            private static Dictionary<string, string> _CaptionDailyTarget = new Dictionary<string, string>()
            {
                { TurkishCultureCode, "RC vs Daily Target(%)" },
                { DefaultCultureCode, "RC vs Daily Target(%)" },
                { RussianCultureCode, "RC по сравнению с ежедневным(%)"}
            };
            private static Dictionary<string, string> _CaptionDailyTargetKg = new Dictionary<string, string>()
            {
                { TurkishCultureCode, "Kg vs Daily Target(%)" },
                { DefaultCultureCode, "Kg vs Daily Target(%)" },
                { RussianCultureCode, "Кг по сравнению с ежедневным(%)"}
            };
            /// <summary>
            /// _CaptionKg holds only the unit caption; no value is converted here.
            /// </summary>
            private static Dictionary<string, string> _CaptionKg = new Dictionary<string, string>()
            {
                { TurkishCultureCode, "Kg" },
                { DefaultCultureCode, "Kg" },
                { RussianCultureCode, "Кг"}
            };

            private static Dictionary<string, string> _CaptionDropSize = new Dictionary<string, string>()
            {
                { TurkishCultureCode, "Drop Size" },
                { DefaultCultureCode, "Drop Size" },
                { RussianCultureCode, "Drop Size"}
            };

            /// <summary>
            /// _SubTotal and _Total are separate from Order._Total. Report.Total() and
            /// Order.Total() can therefore be edited independently, and their Russian texts already
            /// differ.
            /// </summary>
            private static Dictionary<string, string> _SubTotal = new Dictionary<string, string>()
            {
                { TurkishCultureCode, "Alt Toplam" },
                { DefaultCultureCode, "Sub Total" },
                { RussianCultureCode, "Итого"}
            };
            private static Dictionary<string, string> _Total = new Dictionary<string, string>()
            {
                { TurkishCultureCode, "Toplam" },
                { DefaultCultureCode, "Total" },
                { RussianCultureCode, "Всего"}
            };
            private static Dictionary<string, string> _Category = new Dictionary<string, string>()
            {
                { TurkishCultureCode, "Kategori" },
                { DefaultCultureCode, "Category" },
                { RussianCultureCode, "Категория"}
            };
            private static Dictionary<string, string> _Brand = new Dictionary<string, string>()
            {
                { TurkishCultureCode, "Marka" },
                { DefaultCultureCode, "Brand" },
                { RussianCultureCode, "Бренд"}
            };
            private static Dictionary<string, string> _NameCategoryBrand = new Dictionary<string, string>()
            {
                { TurkishCultureCode, "Marka/Kategori" },
                { DefaultCultureCode, "Brand/Category" },
                { RussianCultureCode, "Бренд/Категория"}
            };
            /// <summary>
            /// The fields prefixed Name are report titles, read by the matching Name accessors
            /// below.
            /// </summary>
            private static Dictionary<string, string> _NameDocument = new Dictionary<string, string>()
            {
                { TurkishCultureCode, "Dökümanlar" },
                { DefaultCultureCode, "Document" },
                { RussianCultureCode, "Документы"}
            };
            private static Dictionary<string, string> _NameOrder = new Dictionary<string, string>()
            {
                { TurkishCultureCode, "Sipariş" },
                { DefaultCultureCode, "Order" },
                { RussianCultureCode, "Заказы"}
            };
            private static Dictionary<string, string> _NamePenetration = new Dictionary<string, string>()
            {
                { TurkishCultureCode, "Penetrasyon" },
                { DefaultCultureCode, "Penetration" },
                { RussianCultureCode, "Проникновение"}
            };
            private static Dictionary<string, string> _NameProduct = new Dictionary<string, string>()
            {
                { TurkishCultureCode, "Ürünler" },
                { DefaultCultureCode, "Product" },
                { RussianCultureCode, "Продукты"}
            };
            private static Dictionary<string, string> _NameRouteKpi = new Dictionary<string, string>()
            {
                { TurkishCultureCode, "Route Kpi" },
                { DefaultCultureCode, "Route Kpi" },
                { RussianCultureCode, "Kpi маршрута"}
            };
            private static Dictionary<string, string> _NameDailySales = new Dictionary<string, string>()
            {
                { TurkishCultureCode, "Günlük Satış" },
                { DefaultCultureCode, "Daily Sales" },
                { RussianCultureCode, "Дневные продажи"}
            };
            private static Dictionary<string, string> _NameStock = new Dictionary<string, string>()
            {
                { TurkishCultureCode, "Stok" },
                { DefaultCultureCode, "Stock" },
                { RussianCultureCode, "Остатки"}
            };
            /// <summary>
            /// The filter labels start here. The plural dictionaries, such as _Categories and
            /// _Brands, are separate from the singular ones, such as _Category and _Brand.
            /// </summary>
            private static Dictionary<string, string> _FilterBy = new Dictionary<string, string>()
            {
                { TurkishCultureCode, "Filtre" },
                { DefaultCultureCode, "Filter By" },
                { RussianCultureCode, "Фильтр по"}
            };
            private static Dictionary<string, string> _Categories = new Dictionary<string, string>()
            {
                { TurkishCultureCode, "Kategoriler" },
                { DefaultCultureCode, "Categories" },
                { RussianCultureCode, "Категории"}
            };
            private static Dictionary<string, string> _RefreshData = new Dictionary<string, string>()
            {
                { TurkishCultureCode, "Veri Güncelle" },
                { DefaultCultureCode, "Refresh Data" },
                { RussianCultureCode, "Обновить данные"}
            };
            private static Dictionary<string, string> _Brands = new Dictionary<string, string>()
            {
                { TurkishCultureCode, "Markalar" },
                { DefaultCultureCode, "Brands" },
                { RussianCultureCode, "Бренды"}
            };
            private static Dictionary<string, string> _Sizes = new Dictionary<string, string>()
            {
                { TurkishCultureCode, "Sizes" },
                { DefaultCultureCode, "Sizes" },
                { RussianCultureCode, "Размеры"}
            };
            private static Dictionary<string, string> _Size = new Dictionary<string, string>()
            {
                { TurkishCultureCode, "Size" },
                { DefaultCultureCode, "Size" },
                { RussianCultureCode, "размер"}
            };
            private static Dictionary<string, string> _StockTypes = new Dictionary<string, string>()
            {
                { TurkishCultureCode, "Stok Tipileri" },
                { DefaultCultureCode, "Stock Types" },
                { RussianCultureCode, "Stock Types"}
            };
            private static Dictionary<string, string> _StockType = new Dictionary<string, string>()
            {
                { TurkishCultureCode, "Stok Tipi" },
                { DefaultCultureCode, "Stock Type" },
                { RussianCultureCode, "Stock Type"}
            };
            private static Dictionary<string, string> _Unit = new Dictionary<string, string>()
            {
                { TurkishCultureCode, "Birim" },
                { DefaultCultureCode, "Unit" },
                { RussianCultureCode, "Unit"}
            };
            private static Dictionary<string, string> _Units = new Dictionary<string, string>()
            {
                { TurkishCultureCode, "Birimler" },
                { DefaultCultureCode, "Units" },
                { RussianCultureCode, "Units"}
            };
            private static Dictionary<string, string> _Customer = new Dictionary<string, string>()
            {
                { TurkishCultureCode, "Müşteri" },
                { DefaultCultureCode, "Customer" },
                { RussianCultureCode, "Клиент"}
            };
            private static Dictionary<string, string> _DateFrom = new Dictionary<string, string>()
            {
                { TurkishCultureCode, "Başlangıç Tarihi" },
                { DefaultCultureCode, "Date From" },
                { RussianCultureCode, "Date From"}
            };
            private static Dictionary<string, string> _DateTo = new Dictionary<string, string>()
            {
                { TurkishCultureCode, "Bitiş Tarihi" },
                { DefaultCultureCode, "Date To" },
                { RussianCultureCode, "Date To"}
            };
            private static Dictionary<string, string> _OrderStatus = new Dictionary<string, string>()
            {
                { TurkishCultureCode, "Sipariş Durumu" },
                { DefaultCultureCode, "Order Status" },
                { RussianCultureCode, "Order Status"}
            };
            /// <summary>
            /// _RefreshingData and _RefreshData below differ: one is a progress text ending in an
            /// ellipsis, the other an action caption.
            /// </summary>
            private static Dictionary<string, string> _RefreshingData = new Dictionary<string, string>()
            {
                { TurkishCultureCode, "Veriler güncelleniyor..." },
                { DefaultCultureCode, "Refreshing data..." },
                { RussianCultureCode, "Refreshing data..."}
            };
            /// <summary>
            /// Only the message lives here; checking connectivity is done elsewhere.
            /// </summary>
            private static Dictionary<string, string> _NoInternetConnection = new Dictionary<string, string>()
            {
                { TurkishCultureCode, "İnternet bağlantısı yok." },
                { DefaultCultureCode, "No internet connection." },
                { RussianCultureCode, "Нет подключения к Интернету."}
            };

            /// <summary>
            /// Report accessors listed in field order. Each reads the same-named field, with the
            /// leading underscore dropped.
            /// </summary>
            public static string VisitScheduled() { return GetCurrentTranslation(_VisitScheduled); }
            public static string AllVisitDone() { return GetCurrentTranslation(_AllVisitDone); }
            public static string AllEffectiveVisits() { return GetCurrentTranslation(_AllEffectiveVisits); }
            public static string EffectiveVisitScheduled() { return GetCurrentTranslation(_EffectiveVisitScheduled); }
            public static string EffectiveVisitUnscheduled() { return GetCurrentTranslation(_EffectiveVisitUnscheduled); }
            public static string SuccessRatio() { return GetCurrentTranslation(_SuccessRatio); }
            public static string CaptionBrand() { return GetCurrentTranslation(_CaptionBrand); }
            public static string CaptionCategory() { return GetCurrentTranslation(_CaptionCategory); }
            public static string CaptionEffectiveVisits() { return GetCurrentTranslation(_CaptionEffectiveVisits); }
            public static string CaptionSuccessRatio() { return GetCurrentTranslation(_CaptionSuccessRatio); }
            public static string CaptionSkuCode() { return GetCurrentTranslation(_CaptionSkuCode); }
            public static string CaptionProductName() { return GetCurrentTranslation(_CaptionProductName); }
            public static string CaptionQuantity() { return GetCurrentTranslation(_CaptionQuantity); }
            public static string CaptionOrderDate() { return GetCurrentTranslation(_CaptionOrderDate); }
            public static string CaptionCustomer() { return GetCurrentTranslation(_CaptionCustomer); }
            public static string CaptionStatus() { return GetCurrentTranslation(_CaptionStatus); }
            public static string CaptionTransferStatus() { return GetCurrentTranslation(_CaptionTransferStatus); }
            /// <summary>
            /// Resolves Report._CaptionNo, not Common._No. The nearest enclosing class decides
            /// which field the name reaches.
            /// </summary>
            public static string CaptionNo() { return GetCurrentTranslation(_CaptionNo); }
            public static string CaptionInvoiceNo() { return GetCurrentTranslation(_CaptionInvoiceNo); }
            public static string CaptionInvoiceDate() { return GetCurrentTranslation(_CaptionInvoiceDate); }
            public static string CaptionCustomerCode() { return GetCurrentTranslation(_CaptionCustomerCode); }
            public static string CaptionAmount() { return GetCurrentTranslation(_CaptionAmount); }
            public static string CaptionProcessedByLegacy() { return GetCurrentTranslation(_CaptionProcessedByLegacy); }
            public static string CaptionRc() { return GetCurrentTranslation(_CaptionRc); }
            public static string CaptionTotalMtd() { return GetCurrentTranslation(_CaptionTotalMtd); }
            public static string CaptionTotalMtdKg() { return GetCurrentTranslation(_CaptionTotalMtdKg); }
            public static string CaptionTotalSalesPlan() { return GetCurrentTranslation(_CaptionTotalSalesPlan); }
            public static string CaptionTotalSalesPlanKg() { return GetCurrentTranslation(_CaptionTotalSalesPlanKg); }
            public static string CaptionDailyTarget() { return GetCurrentTranslation(_CaptionDailyTarget); }
            public static string CaptionDailyTargetKg() { return GetCurrentTranslation(_CaptionDailyTargetKg); }
            public static string CaptionKg() { return GetCurrentTranslation(_CaptionKg); }
            public static string CaptionDropSize() { return GetCurrentTranslation(_CaptionDropSize); }
            /// <summary>
            /// SubTotal and Total resolve this class's dictionaries, not the Order ones with the
            /// same English text.
            /// </summary>
            public static string SubTotal() { return GetCurrentTranslation(_SubTotal); }
            public static string Total() { return GetCurrentTranslation(_Total); }
            public static string Category() { return GetCurrentTranslation(_Category); }
            public static string Brand() { return GetCurrentTranslation(_Brand); }
            public static string NameCategoryBrand() { return GetCurrentTranslation(_NameCategoryBrand); }
            public static string NameDocument() { return GetCurrentTranslation(_NameDocument); }
            public static string NameOrder() { return GetCurrentTranslation(_NameOrder); }
            public static string NamePenetration() { return GetCurrentTranslation(_NamePenetration); }
            public static string NameProduct() { return GetCurrentTranslation(_NameProduct); }
            public static string NameRouteKpi() { return GetCurrentTranslation(_NameRouteKpi); }
            public static string NameDailySales() { return GetCurrentTranslation(_NameDailySales); }
            public static string NameStock() { return GetCurrentTranslation(_NameStock); }
            public static string FilterBy() { return GetCurrentTranslation(_FilterBy); }
            public static string Categories() { return GetCurrentTranslation(_Categories); }
            public static string RefreshData() { return GetCurrentTranslation(_RefreshData); }
            public static string Brands() { return GetCurrentTranslation(_Brands); }
            public static string Sizes() { return GetCurrentTranslation(_Sizes); }
            public static string Size() { return GetCurrentTranslation(_Size); }
            public static string StockTypes() { return GetCurrentTranslation(_StockTypes); }
            public static string StockType() { return GetCurrentTranslation(_StockType); }
            public static string Unit() { return GetCurrentTranslation(_Unit); }
            public static string Units() { return GetCurrentTranslation(_Units); }
            public static string Customer() { return GetCurrentTranslation(_Customer); }
            public static string DateFrom() { return GetCurrentTranslation(_DateFrom); }
            public static string DateTo() { return GetCurrentTranslation(_DateTo); }
            public static string OrderStatus() { return GetCurrentTranslation(_OrderStatus); }
            public static string RefreshingData() { return GetCurrentTranslation(_RefreshingData); }
            /// <summary>
            /// Last Report accessor. It is returned unformatted, like every other accessor here
            /// that takes no parameter.
            /// </summary>
            public static string NoInternetConnection() { return GetCurrentTranslation(_NoInternetConnection); }
        }

        /// <summary>
        /// Holds a single caption in the same dictionary-plus-accessor form as the other nested
        /// classes.
        /// </summary>
        public sealed class ORD
        {
            /// <summary>
            /// The English entry is the single word "FreeOfCharge" without spaces, and the caption
            /// is returned exactly as stored.
            /// </summary>
            private static Dictionary<string, string> _FreeOfCharge = new Dictionary<string, string>()
            {
                { TurkishCultureCode, "Bedelsiz" },
                { DefaultCultureCode, "FreeOfCharge" },
                { RussianCultureCode, "Промо"}
            };

            /// <summary>
            /// Resolved through GetCurrentTranslation like every other plain accessor. Under "ru"
            /// this yields "Промо", under "tr" "Bedelsiz", and under any other code the "en" text.
            /// </summary>
            public static string FreeOfCharge() { return GetCurrentTranslation(_FreeOfCharge); }
        }
    }
}
