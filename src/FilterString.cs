/*
 * Masks listed words in a text. Start splits the comma-separated word list into bannedWords, and
 * Filter then replaces each entry, in its listed form and fully upper-cased, with four asterisks
 * whatever the entry's length.
 */
using UnityEngine;

public class FilterString : MonoBehaviour {

	/// <summary>
	/// Any value set here in the Inspector is overwritten when Start splits the built-in list.
	/// </summary>
	public string[] bannedWords;
	/// <summary>
	/// Entries are separated by commas only, with no spaces, so each piece between commas becomes
	/// one entry exactly as written.
	/// </summary>
	private string bannedWordsString = @"a.q,aq,amk,abaza,fuck,adi,admin,admın,agnostik,zaman,agnostikler,agnostiklerin,akepe,akp'nin,akpnin,alamet,alameti,alametler,alametleri,alevi,alevilerin,alevilik,alevinin,allah,allah'tan,allah'ı,allah'ın,allahtan,allahu,allahuekber,allahın,alo,aloo,alooo,amcık,amcıklar,amin,amk,ammına,ammını,amq,amuş,amına,amına,amından,amını,anan,ananana,zaaı,apo,apocu,apocular,apocuları,apocuların,aq,atalere,ate,ateist,ateiste,ateistler,ateistlere,ateistleri,ateistlerin,ateizm,ateizmden,ateizme,ateizmin,ateler,atelerin,ateyist,ateyiz,bahçeli,bayram,bayrama,bayramlar,bayramı,bayramın,bayramınız,bağnaz,bağnazlar,bağnazlara,bağnazları,bdp,bdplileri,bedava,bekleriz,beleş,beyler,bok,bokunu,boğazla,boğazlamak,boğazlayarak,boğazlıyarak,cahillik,cami,camide,cehalet,cemaat,cemaate,cemaati,cemaatin,cemaatlere,cemaatlerin,cemaatçi,cemaatçiler,cemaatçileri,cemaatçilerin,chp,cin,cindir,cinler,cinlerdir,cinleri,cinlerin,dayı,deist,deistler,deistleri,deistlerin,deizm,deizme,deizmi,deizmi,din,dindar,dindarlar,dindarlara,dindarların,dinde,dine,dini,dinin,dinler,dinleri,dinsiz,dinsizler,dinsizlere,dinsizleri,dinsizlerin,dtk,dtp,ekber,et,etleri,etlerin,evrim,evrimci,evrimciler,evrimde,evrimi,evrimin,ewet,eşek,eşşek,fahişe,fatiha,faşist,fethullah,fetullah,fetocu,fetocular,fetocuları,fetocuların,fetoculara,gülen,gülenci,gülenciler,gülencileri,gülencilerin,feto,fetoş,fettullahçı,fetullahçı,fetyullahçı,folloş,godoş,göt,götünden,götüne,götünü,günah,günahdır,günahtır,hadis,hadiste,hadisi,hadisin,hadisler,haklı,han,haram,harama,haramdır,harun,hasiktir,hassiktir,hayvan,hayvanlara,hayvanları,hayvanları,hayvanlık,hayvanlıklar,hayvanı,helal,helaldir,helale,helali,hepiniz,hepinizi,tünel,tüneli,tünelinde,tünelinden,hepinizin,hikmet,hikmeti,hikmetinden,hikmetleri,hristiyan,hristiyanlara,hristiyanların,hz.muhammed,ibne,ibret,ibretlik,ilahi,imansız,imansızlar,kafir,kafirler,kafiri,kafire,kafirler,kafirleri,kafirlerin,ipne,islam,islama,islamda,islamın,it,kahpe,kaltak,kapak,kavat,kerim,kerim'de,kesmek,kesmeyi,komunist,komunistin,komunistlerin,komunizm,komünist,komünistin,komünistlerin,komünistlerin,komünizm,komünizmin,koyun,koyunlar,koyunları,koç,koçun,kur'an,kuran,kuran'da,kuranda,kurban,kurbanlar,kurbanlık,kurbanı,kurbanın,kurtiz,kuuları,kuzu,kuzular,köpek,kürdi,kürdistan,kürt,kürtleri,kürtlerin,kıl,kıyamet,kıyameti,kıyametin,laz,maşallah,melek,melek,melekler,melekleri,melekleri,meleklerin,mhp,muhammed,muhammede,muhammedin,müslüman,müslümanlara,müslümanları,müslümanların,müslümanı,nur,nurcu,nurcular,nurcuları,nurcuların,nurlar,nurları,nursi,oktar,orosbu,orospu,orospular,orospular,orospuu,orospuçocukları,orospuçocuklarısınız,orospuçocuğu,orospuçocuğusunuz,osmanlı,osmanlıya,osmanlıyı,parti,paylaşım,paylaşımları,paylaşımlarını,paylaşımlarınızı,paylaşımlarınızı,peygamber,peygamberin,peygamberler,peygamberlere,peygamberleri,peygamberlerin,piç,pkk,pkk'nın,pkk'yı,pkklıları,pkklıların,pkknın,püskevit,qavat,rab,rabbimin,rabbin,rabbim,ramiz,risale,said,sayfamıza,sayfamızı,sayfayı,sevap,sevaptır,sik,sikem,sikerim,sikeyim,sikimsonik,siktir,siktir,siktiğim,siktiğimin,sizin,sizinde,sokarım,sokayım,sosyalizm,subhanallah,suphanallah,sürüsü,sıçayım,takdir,takdiri,takdiri,taktir,taktiri,tarikat,tarikata,tarikatlar,tarikatlara,tarikatların,tarikatın,tayyib,tayyibe,tayyibin,tayyip,tayyipe,tayyipin,terörist,teröristler,teröristleri,teröristlerin,tuncel,türk,vaaz,www,yahudi,yahya,yalaka,yaradilis,yaradılış,yarak,yaratilis,yaratılış,yaratılıştan,yaratılışçı,yaratılışçılar,yaratılışçılara,yaratılışçıları,yaratılışı,yarrak,yarrağm,yarrağım,yarrağımın,yav,yavşak,yaw,yha,yhaa,yobaz,yobazlar,yobazlara,yobazları,yobazlık,yobazı,zaza,zındık,zındıklar,zındıkları,çocuğu,öcalan,şehit,şehitler,şehitlere,şehitleri,şehitlerimiz,şehitlerimize,şehitlerimizi";
	// Use this for initialization
	void Start () {
	    // Filter works from whatever bannedWords holds, so until this runs it uses the Inspector
	    // value rather than the built-in list.
	    bannedWords = bannedWordsString.Split(',');
	}
	
	/// <summary>
	/// Matching is on substrings, not whole words, so an entry found inside a longer word masks
	/// that part too: for an entry "ab", "cabin" becomes "c****in". Entries are applied in list
	/// order, so a later entry that contains an earlier one may no longer match once the earlier
	/// one has been masked. A null argument throws on the first Replace whenever the list is not
	/// empty.
	/// </summary>
	public string Filter(string allString){
	    for (int i = 0; i < bannedWords.Length; i++)
        {
            // Replace compares ordinally, so only the exact listed form matches; mixed case, such
            // as a capitalised first letter, is caught by neither this line nor the next.
            allString = allString.Replace(bannedWords[i], "****"); 
            // ToUpper uses the current culture, so how letters such as the dotted and dotless i
            // are upper-cased, and thus which upper-case forms match, depends on the device's
            // culture setting.
            allString = allString.Replace(bannedWords[i].ToUpper(), "****"); 
        }

        return allString;
	}
}
