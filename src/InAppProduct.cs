/*
 * Holds one store product and converts it to and from a single '@'-separated string of identifier,
 * title, price and currency symbol. A price is kept either as a float or as a raw string. When the
 * raw string is set, it takes precedence in both priceString and ToString.
 */
using System;

public class InAppProduct {

    public string identifier = string.Empty;
    public string title = string.Empty;

    public float priceFloat;

    /// <summary>
    /// Null unless a string price was given or priceString was assigned; null selects the float
    /// price everywhere.
    /// </summary>
    private string priceBuf;
    public string currencySymbol = string.Empty;

    public InAppProduct() { }

    public InAppProduct(string _id, string _title, float _price, string _currencySymbol) {
        identifier = _id;
        title = _title;
        priceFloat = _price;
        currencySymbol = _currencySymbol;
    }

    public InAppProduct(string _id, string _title, string _price, string _currencySymbol) {
        identifier = _id;
        title = _title;
        priceBuf = _price;
        currencySymbol = _currencySymbol;
    }

    public string priceString {
        get {

            // With no raw string, the float uses default formatting, so 1.5 reads "1.5" here.
            if (priceBuf == null) {
                return string.Empty + priceFloat;
            }

            return priceBuf;

        }
        set {
            priceBuf = value;
        }
    }

    /// <summary>
    /// Missing trailing fields keep their defaults, so "sku@Coins" leaves price 0 and an empty
    /// currency symbol; priceBuf is never set here.
    /// </summary>
    public InAppProduct(string inAppProductString) {

        var data = inAppProductString.Split('@');

        if (data.Length > 0) {
            identifier = data[0];
        }

        if (data.Length > 1) {
            title = data[1];
        }

        if (data.Length > 2) {
            // A failed parse leaves priceFloat at 0.
            float.TryParse(data[2], out priceFloat);
        }

        if (data.Length > 3) {
            currencySymbol = data[3].Replace(";", string.Empty);
        }

    }

    /// <summary>
    /// Formats the float with two decimals, so 1.5 becomes "1.50".
    /// </summary>
    public override string ToString() {
        if (priceBuf == null) {
            return identifier + "@" + title + "@" + priceFloat.ToString("0.00") + "@" + currencySymbol; 
        } else {
            return identifier + "@" + title + "@" + priceBuf + "@" + currencySymbol;
        }
    }
}
