/*
 * Data holder for one book's catalogue entry, with names, descriptions, pricing, discount window
 * and publish flags. Chapters and images stay as raw JsonData and are not parsed. Id and
 * CategoryId start at -1 and the strings start empty, so an instance that was never filled in can
 * be told apart from a real record.
 */
using UnityEngine;
using LitJson;

public class BookInfo 
{
	public int CategoryId = -1;
	public string CategoryName = string.Empty;
	public string Name = string.Empty;
	public string ShortDescription = string.Empty;
	public string FullDescription = string.Empty;
	public string MetaKeywords = string.Empty;
	public string BuyExpirationDays = string.Empty;
	public string OrderMinimumQuantity = string.Empty;
	public string OrderMaximumQuantity = string.Empty;

    public bool DisableBuyButton;
    public float Price;

	public string DiscountsStartDateTime = string.Empty;
	public string DiscountsEndDateTime = string.Empty;
	public string Sort = string.Empty;
	public string Discounts = string.Empty;
	public float OldPrice;
	public bool Published;

	public JsonData Chapter;

    public bool IsValid;
	public JsonData BookImages;
	public int Id = -1;

	public string GradeId = string.Empty;
	public string grade = string.Empty;

	public string SemesterId = string.Empty;
	public string Semester = string.Empty;
}
