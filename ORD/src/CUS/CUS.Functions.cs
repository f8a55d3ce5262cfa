/*
 * Saves a customer's survey answers and drives the start and end of a customer visit. SurveySave
 * writes every answer row and the answered mark inside one SQLite transaction from SfaDb, and
 * commits only if every step succeeded. VisitStart and VisitFinalize share state through UIFacade.
 * VisitStart loads the customer's visit, saves it with its start data, links a new detail record
 * and fills per-customer caches. VisitFinalize saves the end of the visit, then replaces the
 * visit, the detail and those caches so the next start begins fresh.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web.Services.Description;

using HHT;

using MobileLibrary;

using Mono.Data.Sqlite;

using SUR;
using STO;

namespace CUS
{
	public class Functions
	{
		#region Surveys

		/// <summary>
		/// Savet hte survey by the answered questions of the customer
		/// </summary>
		/// <param name="survey"></param>
		/// <param name="customer"></param>
		/// <returns></returns>
		public static bool SurveySave(Survey survey, Customer customer)
		{
			bool isSucess = true;
			// Every write below uses this transaction. The finally block commits or rolls back
			// based on isSucess, so any failure, including an exception, undoes all answers
			// written so far.
			using (SqliteTransaction transaction = SfaDb.BeginTransaction())
			{
				try
				{
					if (isSucess)
					{
						// Clear out old answers first
						if (!SurveyData.UpdateOldData(survey.IdCustomer.Value, survey.IdSurvey.Value, transaction))
						{
							isSucess = false;
							survey.Errors.Add("Eski cevaplar temizlenemedi");
						}
					}

					if (isSucess)
					{
						SurveyData data = null;

						// A failed Save sets isSucess to false but the loop keeps going, so errors
						// from all questions are gathered on the survey before the rollback.
						foreach (SurveyQuestion question in survey.Questions)
						{
							switch (question.IdAnswerType)
							{
								case AnswerTypes.Checkbox:
								case AnswerTypes.Dropdown:
									foreach (Answer answer in question.Answers)
									{
										// Each selected option becomes its own row. For example, a
										// checkbox question with options 2 and 5 selected writes
										// two rows that share the same IdQuestion.
										if (answer.Selected)
										{
											data = SurveyData.GetInstance();
											data.IdCustomer = survey.IdCustomer;
											data.IdSurvey = survey.IdSurvey;
											data.IdQuestion = question.IdQuestion;
											data.IdAnswer = answer.IdAnswer;
											data.DtAnswered = DateTime.Now;
											data.Valid = true;
											data.FlSent = false;

											if (!data.Save(transaction))
											{
												isSucess = false;
												foreach (string error in data.Errors)
												{
													survey.Errors.Add(error);
												}
											}
										}
									}
									break;

								case AnswerTypes.Numeric:
								case AnswerTypes.Alphanumeric:
									// Free-entry questions carry their value in the first answer.
									// If reading or converting it throws, the catch below records
									// the message and the whole transaction is rolled back.
									string answerText = question.Answers[0].DsAnswer;
									// Numeric ise deger burada dolu geliyor
									data = SurveyData.GetInstance();
									data.IdCustomer = survey.IdCustomer;
									data.IdSurvey = survey.IdSurvey;
									data.IdQuestion = question.IdQuestion;
									if (question.IdAnswerType == AnswerTypes.Alphanumeric)
									{
										data.DsAnswer = answerText;
									}
									else
									{
										data.MtAnswer = answerText.ToInt32();
									}

									data.DtAnswered = DateTime.Now;
									data.Valid = true;
									data.FlSent = false;

									if (!data.Save(transaction))
									{
										isSucess = false;
										foreach (string error in data.Errors)
										{
											survey.Errors.Add(error);
										}
									}
									break;
							}
						}

						// Müşteriyi ankette cevaplandi olarak isaretle
						if (isSucess && !survey.MarkAsAnswered(customer, transaction))
						{
							isSucess = false;
							survey.Errors.Add("Müşteri anket bilgisi güncellenemedi");
						}
					}
				}
				catch (Exception ex)
				{
					isSucess = false;
					survey.Errors.Add(ex.Message);
				}
				finally
				{
					if (isSucess)
						transaction.Commit();
					else
						transaction.Rollback();
				}
			}

			return isSucess;
		}

		#endregion Surveys

		#region Visit

		public static ActionResult<bool?> VisitStart(Customer customer)
		{
			return VisitStart(customer, null, null);
		}

		public static ActionResult<bool?> VisitStart(Customer customer, decimal? latitude, decimal? longitude)
		{
			ActionResult<bool?> result = ActionResult<bool?>.Empty;

			UIFacade.Visit = CUS.Visit.Retrieve((int)customer.IdCustomer);
			// Ziyareti baslat
			UIFacade.VisitDetail = HHT.VisitDetail.GetInstance();
			// A Value of null tells the caller that a visit detail was already running and nothing
			// was changed. A Value of true means the visit was started here.
			if (UIFacade.VisitDetail.Continues)
			{
				result.Value = null;
			}
			else
			{
				// Keeps the first start time when an existing visit is picked up again.
				if (!UIFacade.Visit.DtVisitStart.HasValue)
				{
					UIFacade.Visit.DtVisitStart = DateTime.Now;
				}
				
				UIFacade.Visit.FlExclusiveGps = false;
				UIFacade.Visit.IdCustomer = customer.IdCustomer;
				UIFacade.Visit.FlPlanned = customer.IsVisitPlanned;

				if (latitude != null)
					UIFacade.Visit.DsLatitude = latitude;

				if (longitude != null)
					UIFacade.Visit.DsLongitude = longitude;

				UIFacade.Visit.Save();

				// The visit is reloaded after Save so that IdVisit reflects the stored row. The
				// detail is saved after the visit because it needs that id.
				UIFacade.Visit = CUS.Visit.GetInstance(UIFacade.Visit.IdVisit);
				UIFacade.VisitDetail.IdVisit = UIFacade.Visit.IdVisit;
				// The detail's start time comes from the customer selection timestamp rather than
				// the current clock.
				UIFacade.VisitDetail.DtVisitStart = UIFacade.SelectedCustomerTimeStamp;
				UIFacade.VisitDetail.Save();

				UIFacade.VisitDetail = HHT.VisitDetail.GetInstance(UIFacade.VisitDetail.IdVisitDetail);

				UIFacade.CustomerSurveys = UIFacade.Visit.SelectedCustomer.Surveys;
				UIFacade.CustomerRestrictedProductIDs = UIFacade.Visit.SelectedCustomer.RestrictedProductIDs;
				UIFacade.CustomerChainStoreCodes = UIFacade.Visit.SelectedCustomer.ChainStoreCodes;
				// These caches are filled only when they are null. VisitFinalize clears them, so
				// they load once per visit and stay as they are while a visit is repeated.
				if (UIFacade.CustomerStockInformation == null)
					UIFacade.CustomerStockInformation = HHT.CustomerVisitStatistics.LastStockInformation((int)UIFacade.Visit.IdCustomer);

				if (UIFacade.CurrentInventoryCounting == null)
					UIFacade.CurrentInventoryCounting = CustomerBalance.RetrieveByCustomer(UIFacade.Visit.IdCustomer.GetValueOrDefault());

				if (UIFacade.CustomerFavoriteProducts == null)
					UIFacade.CustomerFavoriteProducts = UIFacade.Visit.SelectedCustomer.FavoriteProducts;
				
				result.Value = true;
			}

			return result;
		}

		public static ActionResult<bool> VisitFinalize(int? SelectedReasonID)
		{
			ActionResult<bool> result = ActionResult<bool>.Empty;

			// A visit whose order total is not positive cannot be closed without a no-sales
			// reason.
			if (UIFacade.Visit.MtOrder <= 0 && SelectedReasonID == null)
			{
				result.Value = false;
				result.Errors.Add(MobileLibrary.Localization.VisitFinalize.NoSalesWarning());
			}
			else
			{
				// The reason is stored only when the order total is exactly zero. For example,
				// MtOrder 0 with reason 4 stores 4, while a total of 150 clears any reason.
				if (UIFacade.Visit.MtOrder == 0)
					UIFacade.Visit.IdNosalesReason = SelectedReasonID;
				else
					UIFacade.Visit.IdNosalesReason = null;

				if (!UIFacade.Visit.DtVisitEnd.HasValue)
					UIFacade.Visit.DtVisitEnd = DateTime.Now;

				// Save route number as well
				UIFacade.Visit.IdRoute = APP.Parameter.GetInstance("ID_ROUTE").MtValue;

				// If the save fails, UIFacade keeps the unfinished visit and detail, and the
				// visit's error texts are joined with commas into the message.
				if (UIFacade.Visit.Save())
				{
					UIFacade.VisitDetail.IdVisit = UIFacade.Visit.IdVisit;
					UIFacade.VisitDetail.DtVisitEnd = DateTime.Now;
					UIFacade.VisitDetail.Save();

					// Set the flag visited on the customer
					Utils.SfaCustomerSearch.First(e => e.IdCustomer.Equals(UIFacade.Visit.SelectedCustomer.IdCustomer)).FlVisited = true;

					// Reset to a blank new visit
					UIFacade.Visit = Visit.GetInstance();
					UIFacade.VisitDetail = HHT.VisitDetail.GetInstance();

					// Clearing these caches makes the next VisitStart load them again for
					// whichever customer is visited next.
					UIFacade.CustomerStockInformation = null;
					UIFacade.CurrentInventoryCounting = null;
					UIFacade.CustomerFavoriteProducts = null;

					result.Value = true;
				}
				else
				{
					result.Value = false;
					result.Errors.Add(MobileLibrary.Localization.VisitFinalize.FinalizeError(UIFacade.Visit.GetErrorText(", ")));
				}
			}

			return result;
		}
		#endregion Visit

	}
}
