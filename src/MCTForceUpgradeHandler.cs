/*
 * Overrides the upgrade prompt so that Title, Body and Button translate the base values as
 * string-table keys, while the Raw properties return those untranslated keys and URL returns a
 * fixed address.
 */
using UnityEngine;
using Data;
using MelriLor.PCubed.AppIntegration;

public class MCTForceUpgradeHandler : ForceUpgradeHandler 
{
  public override string Title
  {
    get { return Database.Instance.GetData<StringTableData>().Translate(base.Title); }
  }

  public override string Body
  {
    get { return Database.Instance.GetData<StringTableData>().Translate(base.Body); }
  }

  public override string Button
  {
    get { return Database.Instance.GetData<StringTableData>().Translate(base.Button); }
  }

  public string RawTitle
  {
    get { return base.Title; }
  }
  
  public string RawBody
  {
    get { return base.Body; }
  }

  public string RawButton
  {
    get { return base.Button; }
  }

  public override string URL
  {
    get { return "http://l.gamestudio.example/play/MCT";}
  }
}
