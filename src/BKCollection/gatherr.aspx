<%@ Page Language="C#" AutoEventWireup="false" Inherits="BKCollection.Gatherr" %>
