<%@ Page Language="C#" AutoEventWireup="false" Inherits="BKCollection.GatherEditt" %>
